namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Tag of a toolbar made by BarManager; the customize page leaves System bars out.
    /// </summary>
    public class BarTag {
        private readonly BarType _barType;

        public BarTag(BarType barType) {
            _barType = barType;
        }

        public BarType BarType { get { return _barType; } }
    }
}
