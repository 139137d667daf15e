namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ColorReferenceBox : UserControl
    {
        /// <summary> 
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private GroupBox grpboxReference;

        private ColorBox ctrlColorBoxNew;
        private ColorBox ctrlColorBoxOld;

        private Label lblNewColor;
        private Label lblOldColor;

        public Color OldColor
        {
            get { return ctrlColorBoxOld.Color; }
            set { ctrlColorBoxOld.Color = value; }
        }

        public Color NewColor
        {
            get { return ctrlColorBoxNew.Color; }
            set { ctrlColorBoxNew.Color = value; }
        }

        public ColorReferenceBox()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (ctrlColorBoxOld != null)
                {
                    ctrlColorBoxOld.Dispose();
                }

                if (ctrlColorBoxNew != null)
                {
                    ctrlColorBoxNew.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
