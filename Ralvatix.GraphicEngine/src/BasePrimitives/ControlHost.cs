using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Design;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.BasePrimitives
{
    // Содержит в себе ActiveX или пользовательский контрол
    [Serializable]
    public class ControlHost : DynamicPrimitive, ICustomTypeDescriptor
    {

        #region Construct

        // загрузка контрола из параметров конструктора
        private System.Windows.Forms.Control m_control;
        // тип контрола, состояние контрола. Необходимо, когда m_control == null, а нужно 
        // будет создавать дизайн-контрол с известным типом и состоянием
        private Type m_controlType;
        // состояние дизайн-контрола. Если Activex, то - State, если пользовательский - ассоциативный массив свойств
        private object m_controlState;
        // Используется когда достается из сериализации соответствие имен свойств и их значений
        private IList m_controlStateMapInDeserialization;
        // Состояние видимости кнтрола определенное в дизайн режиме. Это переменная необходима для следующего случая.
        // Разработчик в дизайн-режиме задает свойство Visible элемента ControlHost и, как следствие, он отображается на редакторе,
        // затем разработчик делает элемент ControlHost невидимым. Если элемент делается видимым, а затем невидимым и так до
        // окончания сеанса разработки, то, после того как отработает событие VisibleChanged свойство Visible становится равным
        // false - так задумано для скрытия окон видеокадров и тенденций. Затем редактор сохраняется. Свойство Svisible в контроле
        // равно false (оно синхронизируется со свойством Visible). При этом состояние видимости контрола в дизайн-режиме находится
        // только в состоянии контрола, сам же контрол виден.
        private bool m_designVisible; 

        public ControlHost()
            : this(new SizeF(200f, 200f))
        {
        }

        public ControlHost(SizeF size)
        {
            m_fX = 0;
            m_fY = 0;
            m_fWidth = size.Width;
            m_fHeight = size.Height;
            m_sName = Strings.Control;
            Initialize();
        }

        #endregion

        #region Serialization

        protected ControlHost(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }

            if (SerializationUtilities.IsValueExists("ControlType", info))
            {
                // превращаем тип из строки в Type
                m_controlType = (Type)info.GetValue("ControlType", typeof(Type));
            }

            if (SerializationUtilities.IsValueExists("ControlState", info))
            {
                // загружаем состояние ActiveX контрола или карту свойств контрола
                if (typeof(AxHost).IsAssignableFrom(m_controlType))
                {
                    m_controlState = info.GetValue("ControlState", typeof(AxHost.State));
                }
                else
                {
                    m_controlStateMapInDeserialization = (IList) info.GetValue("ControlState", typeof(IList));
                }
            }
            Initialize();
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // при необходимости сохраняем состояние контрола
            PrepareControlState();
            // сериализуем тип ActiveX-контрола
            if (m_control != null)
            {
                info.AddValue("ControlType", m_control.GetType());
            }
            // сериализуем состояние ActiveX контрола
            if (m_controlState != null)
            {
                if (m_controlState is AxHost.State)
                {
                    info.AddValue("ControlState", m_controlState);
                }
                else
                {
                    // если не ActiveX, то
                    // делаем сериализуемым объект состояния
                    ArrayList al = new ArrayList(((Hashtable)m_controlState).Count);
                    foreach (DictionaryEntry de in ((Hashtable)m_controlState))
                    {
                        al.Add(de);
                    }
                    info.AddValue("ControlState", al);
                }
            }
        }

        // загрузка из собственного формата (в отличие от сериализации .NET - BinaryFormatter и его совместимых форматов, таких как SoapFormatter)
        protected ControlHost(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int nVersion = deserializer.ReadInt32();
            if (nVersion == 1)
            {
                m_controlType = deserializer.ReadBoolean() ? deserializer.ReadType() : null;
                if (deserializer.ReadBoolean())
                {
                    if (typeof(AxHost).IsAssignableFrom(m_controlType))
                    {
                        m_controlState = CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
                    }
                    else
                    {
                        m_controlStateMapInDeserialization = CustomSerializerHelper.ReadWithBinaryFormatter(deserializer) as IList;
                    }
                }
                else
                {
                    m_controlState = null;
                }

            }
            Initialize();
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            try
            {
                // при необходимости сохраняем состояние контрола
                if (m_control != null)
                {
                    PrepareControlState();
                }
                serializer.Write(1);

                // сериализуем тип ActiveX-контрола
                serializer.Write(true);
                serializer.Write(m_controlType);

                serializer.Write(m_controlState != null);
                // сериализуем состояние контрола
                if (m_controlState != null)
                {
                    if (m_controlState is AxHost.State)
                    {
                        CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_controlState);
                    }
                    else if (m_controlState is Hashtable)
                    {
                        int count = 0;
                        DictionaryEntry[] dictionaryEntries = new DictionaryEntry[((Hashtable)m_controlState).Count];
                        // делаем сериализуемым объект состояния
                        foreach (DictionaryEntry dictionaryEntry in ((Hashtable)m_controlState))
                        {
                            object o = dictionaryEntry.Value;
                            Type t = (o == null) ? null : o.GetType();
                            if (t != null && ((t.Attributes & TypeAttributes.Serializable) != 0 || t.IsEnum))
                            {
                                dictionaryEntries[count++] = dictionaryEntry;
                            }
                        }
                        CustomSerializerHelper.WriteWithBinaryFormatter(serializer, dictionaryEntries);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.TraceWarning(GraphicEngineLog.Trace, ex);
                throw;
            }
        }

        public static object Create(ICustomDeserializer deserializer)
        {
            ControlHost d = new ControlHost(deserializer);
            d.OnDeserialization(null);
            return d;
        }

        private void Initialize()
        {
            if (m_controlType != null)
            {
                // если контрола еще нет, то создаем его
                try
                {
                    m_control = (Control)Activator.CreateInstance(m_controlType);
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(GraphicEngineLog.Trace, ex);
                    m_controlType = null;
                    return;
                }
                
                if (m_control != null)
                {
                    if (m_control is AxHost)
                    {
                        AxHost axHost = (AxHost) m_control;
                        // получаем состояние не зарегистрированного control, т.е. состояние должно находиться в свойстве OcxState
                        axHost.BeginInit();
                        // надо, чтобы контрол был подежствен, иначе не работает реферал по формату Land
                        axHost.Enabled = true;
                        axHost.Name = Name;
                        axHost.OcxState = m_controlState as AxHost.State;
                        axHost.TabIndex = 0;
                        axHost.EndInit();
                    }
                    else
                    {
                        if (m_controlStateMapInDeserialization != null)
                        {
                            m_controlState = new Hashtable(m_controlStateMapInDeserialization.Count);
                            foreach (DictionaryEntry pair in m_controlStateMapInDeserialization)
                            {
                                if (pair.Key != null)
                                {
                                    ((Hashtable)m_controlState).Add(pair.Key, pair.Value);
                                }
                            }
                            m_controlStateMapInDeserialization = null;
                        }
                        // ставим состояние объекту
                        if (m_controlState != null && m_controlState is Hashtable)
                        {
                            Hashtable hashtable = (Hashtable)m_controlState;
                            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(m_control);
                            foreach (DictionaryEntry dictionaryEntry in hashtable)
                            {
                                if (properties[(string)dictionaryEntry.Key] != null)
                                {
                                    try
                                    {
                                        properties[(string) dictionaryEntry.Key].SetValue(m_control,
                                                                                          dictionaryEntry.Value);
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.TraceWarning(GraphicEngineLog.Trace, ex);
                                    }
                                }
                            }
                            m_designVisible = m_control.Visible;
                        }
                    }

                    // размещаем контрол в соответствии с текущим размещением примитива
                    SetControlBounds(new RectangleF(X, Y, Width, Height));
                    // регистрируем обрабочик событий на контроле
                    Advise();
                }
            }
        }

        // обработчик отслеживания видимости контрола
        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                // просто сохраняем видимость контрола в свойстве. Необходимо для режима проектирования, чтобы не
                // потерялось состояние видимости.
                m_designVisible = control.Visible;
            }
        }

        // отцепление обработчиков событий контрола
        private void UnAdvise()
        {
            if (m_control != null)
            {

                m_control.SizeChanged -= new EventHandler(this.Control_SizeChanged);
                m_control.LocationChanged -= new EventHandler(this.Control_LocationChanged);
                m_control.VisibleChanged -= new EventHandler(this.Control_VisibleChanged);
            }
        }

        // присоединение обработчиков событий контрола
        private void Advise()
        {
            if (m_control != null)
            {

                m_control.SizeChanged += new EventHandler(this.Control_SizeChanged);
                m_control.LocationChanged += new EventHandler(this.Control_LocationChanged);
                m_control.VisibleChanged += new EventHandler(this.Control_VisibleChanged);
            }
        }

        // сохранение состояния контрола в приемлемом формате - словарь или состояние ActiveX контрола
        private void PrepareControlState()
        {
            if (m_control != null)
            {
                if (m_control is AxHost)
                {
                    m_controlState = ((AxHost)m_control).OcxState;
                }
                else
                {
                    // определяем, поставляется ли контрол с дизайнером или создан вручную
                    bool bIsInherited = TypeDescriptor.GetAttributes(m_control).Contains(InheritanceAttribute.NotInherited);
                    // сохраняем доступные модифицируемые параметры контрола (опасный способ загружать все подряд)
                    Hashtable stateMap = new Hashtable();
                    // для позиций с атрибутом DesignOnly - true
                    foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(m_control, new System.Attribute[] {DesignOnlyAttribute.Yes}))
                    {
                        if (
                                descriptor.Attributes.Contains(DesignerSerializationVisibilityAttribute.Visible)
                                && descriptor.ShouldSerializeValue(m_control)
                                && !descriptor.IsReadOnly
                               )
                        {
                            try
                            {
                                object defaultValueObject = descriptor.GetValue(m_control);
                                AttributeCollection attributes = TypeDescriptor.GetAttributes(defaultValueObject);
                                if (attributes.Contains(new SerializableAttribute()))
                                {
                                    stateMap[descriptor.Name] = defaultValueObject;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.TraceException(GraphicEngineLog.Trace, TraceEventType.Information, ex);
                            }
                        }
                    }
                    // для позиций с атрибутом DesignOnly - false
                    foreach(PropertyDescriptor descriptor in TypeDescriptor.GetProperties(m_control, new System.Attribute[] { DesignOnlyAttribute.No }))
                    {
                        bool bShouldSerialize = !descriptor.Attributes.Contains(DesignerSerializationVisibilityAttribute.Hidden);
                        bool bIsValueASet = descriptor.ShouldSerializeValue(m_control);
                        if (!bIsValueASet)           //если не устанавливали значения (используются значения по умолчанию)
                        {
                            // if an inhertied control (anyone but the user will be doing this unless it's a third party editor)
                            if (bIsInherited)
                            {
                                // if it's a localizable property
                                if (descriptor.IsLocalizable)
                                {
                                    bIsValueASet = true;    //так как дальше в коде не используется, финт
                                }
                            }
                        }
                        bShouldSerialize &= bIsValueASet;
                        if (bShouldSerialize && !descriptor.IsReadOnly)
                        {
                            try
                            {
                                object defaultValueObject = descriptor.GetValue(m_control);
                                AttributeCollection attributes = TypeDescriptor.GetAttributes(defaultValueObject);
                                if (attributes.Contains(new SerializableAttribute()))
                                {
                                    stateMap[descriptor.Name] = defaultValueObject;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.TraceException(GraphicEngineLog.Trace, TraceEventType.Information, ex);
                            }
                        }
                    }
                    // заглушка чтоб отображалась видимость - потом ее надо будет в контрол при установке состояния заполнять
                    if (stateMap.ContainsKey("Visible"))
                    {
                        stateMap["Visible"] = m_designVisible;
                    }
                    m_controlState = stateMap;
                }
            }
            else
            {
                m_controlState = null;
            }
        }

        // устанавливаем размер шрифта контролу с учетом масштаба хоста
        private void SetControlFont(Font font)
        {
            HostBase host = Host;
            if (font != null && m_control != null && host != null)
            {
                m_control.Font = new Font(font.FontFamily, font.Size * host.Zoom, font.Style);
            }
        }

        // получить шрифт контрола из состояния контрола
        private Font GetControlFontFromState()
        {
            Font font = null;
            if (m_controlState is Hashtable)
            {
                font = (m_controlState as Hashtable)["Font"] as Font;
            }
            return font;
        }

        private void SetControlBounds(RectangleF rectangle)
        {
            if (m_control != null && Host != null)
            {
                rectangle.X = 0; rectangle.Y = 0; //надо обязательно, иначе идет смещение вправо-вниз изображения контрола
                RectangleF normalizedRectangle = Helpers.NormalizeRect(rectangle);
                // Нормализованные координаты - в координаты отображаемого окна
                RectangleF hostSpace = LocalToHost(normalizedRectangle, true);
                // Координаты в окне отображения примитива - экранные координаты
                Rectangle screeSpace = Rectangle.Ceiling(Host.HostToScreen(hostSpace));
                    HostOnControl hostOnControl = Host as HostOnControl;
                    if (hostOnControl != null)
                    {
                        try
                        {
                            m_control.Size = new Size(screeSpace.Width, screeSpace.Height);
                            // размещение делается на хосте, любой контрол - пользовательский или ActiveX входит в него, и его координаты не учитывают
                            // смещений окон - поэтому необходимы смещения.
                            m_control.Location = new Point(screeSpace.X - hostOnControl.ScrollPosition.X,
                                                           screeSpace.Y - hostOnControl.ScrollPosition.Y);
                        }
                        catch (Exception)
                        {
                            // "Значение «-2147483646» недопустимо для "base"."
                            Location = m_control.Location;
                        }
                    }
            }
        }

        private void SetPrimitiveBounds(RectangleF rectangle)
        {
            if (m_control != null && Host != null)
            {
                rectangle.X = 0; rectangle.Y = 0; //надо обязательно, иначе идет смещение вправо-вниз изображения контрола
                RectangleF normalizedRectangle = Helpers.NormalizeRect(rectangle);
                // Нормализованные координаты - в координаты отображаемого окна
                RectangleF hostSpace = LocalToHost(normalizedRectangle, true);
                // Координаты в окне отображения примитива - экранные координаты
                Rectangle screeSpace = Rectangle.Ceiling(Host.HostToScreen(hostSpace));
                    HostOnControl hostOnControl = Host as HostOnControl;
                    if (hostOnControl != null)
                    {
                        Size = new Size(screeSpace.Width, screeSpace.Height);
                        // размещение делается на хосте, любой контрол - пользовательский или ActiveX входит в него, и его координаты не учитывают
                        // смещений окон - поэтому необходимы смещения.
                        Location = new Point(screeSpace.X - hostOnControl.ScrollPosition.X, screeSpace.Y - hostOnControl.ScrollPosition.Y);
                    }
            }
        }

        #endregion

        #region Properties

        // значком для примитива ControlHost служит значок карандаша, а также иной чем значок примитива в дизайнере
        [Browsable(false)]
        public override Icon Icon
        {
            get { return (Icon)LR.GetIcon("Toolbox.ico"); }
        }

        [SortIndex(11)]
        [Editor(typeof(Ralvatix.GraphicEngine.Design.ControlHostEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Ralvatix.GraphicEngine.PropertyWindow.TypeConverters.ControlTypeConverter))]
        [LCategory("General")]
        [LDescription("Description_Control")]
        [LDisplayName("Property_Control")]
        [UniqueMember]
        public System.Windows.Forms.Control Control
        {
            get
            {
                return m_control;
            }
            set
            {
                if (m_control != value)
                {
                    if (m_control != null)
                    {
                        // При изменении вначале разбираем старый, чтобы если он ссылался на новый, то на нет суда не было
                        // отцепляем старый контрол
                        UnAdvise();
                        // удаляем старый контрол с хоста во избежание рассинхронизации контролов
                        RemoveControl();
                        // очищаем старый контрол путем замены его на дизайнерский и выгружем такой
                        if (m_control != null)
                        {
                            if (m_control is AxHost)
                            {
                                ((AxHost) m_control).BeginInit();
                                // чтобы контрол не мигал и не изменялось его размерное соотношение, он должен быть заблокирован
                                ((AxHost)m_control).Enabled = false;
                                ((AxHost)m_control).EndInit();
                            }
                            m_control.Dispose();
                            m_control = null;
                        }
                        m_controlState = null;
                    }
                    m_control = value;
                    // получаем тип дизайн-контрола
                    if (m_control != null)
                    {
                        m_controlType = m_control.GetType();
                    }
                    else
                    {
                        m_controlType = null;
                    }

                    // если ActiveX контрол, то устансавливаем OcxState == null
                    if (m_control is AxHost)
                    {
                        AxHost axHost = (AxHost)m_control;
                        // чтобы контрол не мигал и не изменялось его размерное соотношение, он должен быть заблокирован
                        axHost.BeginInit();
                        axHost.Enabled = true;
                        axHost.Name = Name;
                        axHost.OcxState = null; // установка типа в дизайнере приводит к тому, что свойство OcxState должно быть задано
                        axHost.TabIndex = 0;
                        axHost.EndInit();
                        // иначе на поверхности мыши не видно
                        axHost.InvokeEditMode(); 
                    }
                    // регистрация обработчиков событий контрола
                    Advise();
                    // добавляем контрол на хост
                    AddControl();
                    // размещаем контрол в соответствии с текущим размещением примитива
                    if (m_control != null)
                    {
                        if (m_control.Width != Width || m_control.Height != Height)
                        {
                            SetPrimitiveBounds((m_control != null) ? new RectangleF(m_control.Location.X, m_control.Location.Y, m_control.Width, m_control.Height) : RectangleF.Empty);
                        }
                    }

                    if (m_control != null)
                    {
                        m_designVisible = m_control.Visible;        //синхронизируем состояние отображения (изоприсем возможность сохранять в дизайне)
                    }

                    // уведомляем мнемосхему об изменениях - надо ли в этом месте - тем более что свойство SourceCode генерируется
                    OnPrimitiveChanged();

                }
            }
        }

        // атрибут для отмены возможности редактирования реакции на изменения. Срабатывание реакции на свой контрол в дизайн-режиме не нужно. Будет только смещение курсора.
        // свойство не должно сериализоваться, так как это свойство коннтрола
        [Browsable(false)]
        public override bool ReactionsDisabled
        {
            get { return true; }
            set { base.ReactionsDisabled = value; }
        }
 

        #endregion

        #region Overridings

        [Browsable(false)]
        public override float X
        {
            get
            {
                return base.X;
                }
            set
            {
                base.X = value;
            }
        }

        [Browsable(false)]
        public override float Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                base.Y = value;
            }
        }

        [Browsable(false)]
        public override float Width
        {
            get
            {
                return base.Width;
                }
            set
            {
                base.Width = value;
                }
        }

        [Browsable(false)]
        public override float Height
        {
            get
            {
                return base.Height;
                }
            set
            {
                base.Height = value;
                }
            }

        [Browsable(false)]
        public override int Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // Если применяется viewMode, то различные объекты мнемосхемы могут иметь свойство Visible = Yes |(Ored with) режим визуализации фактора, поэтому
                // необходимо определить, надо ли установить видимость контрола.
                if (this.m_control != null)
                {
                    this.m_control.Visible = Helpers.IsPrimitiveVisibleInPhase(this, Mnemoscheme.Phase);
                }
            }
        }

        [Browsable(false)]
        public override VisibilityX Visibility
        {
            get
            {
                return base.Visibility;
                }
            set
            {
                base.Visibility = value;
            }
        }

        #endregion

        #region Event handlers

        // отслеживание изменения шрифта, если он изменяется в дизайн-режиме или как результат загрузки контрола, а не хоста - без учета масштаба.
        public override void OnZoomChanged()
        {
            //устанавливаем шрифт
            Font font = GetControlFontFromState();
            SetControlFont(font);
            SetControlBounds(new RectangleF(X, Y, Width, Height));
        }

        protected override void OnHostChanged()
        {
            base.OnHostChanged();
            // добавляем контрол только после задания нового хоста
            if (Mnemoscheme != null && Mnemoscheme.Host != null)
            {
                AddControl();
            }
        }

        protected override void OnHostChanging()
        {
            base.OnHostChanging();
            // удаляем контрол перед назначением нового хоста
            RemoveControl();
            
        }

        #endregion

        #region Server methods

        // добавляем контрол на хост
        private void AddControl()
        {
            if (Mnemoscheme == null)
            {
                return;
            }
            HostOnControl hostOnControl = Mnemoscheme.Host as HostOnControl;
            if (hostOnControl == null)
            {
                return;
            }
            // при назначении хоста контрол еще не загружен - загружаем сами - как контрол - агрегат, как класс UserControl - поведение примитива по
            // на хост повторяется поведению контрола.
            if (m_control == null)
            {
                Initialize();
            }
            if (m_control != null && hostOnControl.Control != null && !hostOnControl.Control.Controls.Contains(m_control))
            {
                // добавляем контрол на хост
                hostOnControl.Control.Controls.Add(m_control);
                var type = m_control.GetType();
                //если не является ресурсом GAC, то добавляем ссылку в ScriptAssembly реакции
                if (!type.Assembly.GlobalAssemblyCache)
                {
                    ((ScriptAssembly) (Mnemoscheme.ScriptAssembly)).AddReference(GetReferencePath(type));
                }
                
                // размещаем контрол
                SetControlBounds(new RectangleF(X, Y, Width, Height));
            }
        }

        // путь ссылки на сборку контрола, как он добавляется в ScriptAssembly
        private string GetReferencePath(Type type)
        {
            string assemblyFilePath = type.Assembly.Location;
            if (String.IsNullOrEmpty(assemblyFilePath))
            {
                //если это контрола пользователя, то добавим ссылку на проект
                var provider = (IPathProvider)OwnerObject;
                if (provider == null) //если проекта нет, делаем ссылку в текущий
                {
                    assemblyFilePath = type.Assembly.ManifestModule.ScopeName;
                }
                else//если проект имеется, делаем ссылку в текущем проекте
                {
                    string dir = Path.GetDirectoryName(provider.FullFileName);
                    assemblyFilePath = Path.Combine(dir, type.Assembly.ManifestModule.ScopeName);  
                }
            }
            return assemblyFilePath;
        }

        // удаляем контрол с хоста
        private void RemoveControl()
        {
            if (Mnemoscheme == null || m_control == null)
            {
                return;
            }
            HostOnControl hostOnControl = Mnemoscheme.Host as HostOnControl;
            if (hostOnControl == null)
            {
                return;
            }

            if (hostOnControl.Control != null && hostOnControl.Control.Controls.Contains(m_control))
            {
                // сохраняем состояние контрола перед его разрушением
                PrepareControlState();
                var type = m_control.GetType();
                ((ScriptAssembly)Mnemoscheme.ScriptAssembly).RemoveReference(GetReferencePath(type));
                hostOnControl.Control.Controls.Remove(m_control);
                m_control.Dispose();
                m_control = null;
            }
        }

        #endregion

        #region Drawing

        protected override void OnDraw(Graphics g, Region clipRegion)
        {
            // Контрол будет перерисовываться сам с помощью WinForms. Здесь только промежуточная отрисовка
            // смещения по координатам при перерисовке
            int x = 0;
            int y = 0;
            if (Width < 0)
            {
                x = (int)Width;
            }
            if (Height < 0)
            {
                y = (int)Height;
            }
            // только в дизайн-режиме
            if (m_control == null)
            {
                g.DrawIcon(Icon, x, y); // происходит масштабирование иконки при переходе между хостами - ужасно
            }
        }

        #endregion

        #region Hit test

        protected override HitTestInfo HitTest(PointF localPoint)
        {
            HitTestInfo result = HitTestInfo.Empty;
            // Внутрь примитива зайти нельзя, нету листьев, в которые можно войти
            if (DesignMode)
            {
                result.Primitive = this;
                // только в режиме дизайнера контрол - hitить его - иначе PropertyGrid не видит примитив, а если видит, то не на все
                // примитивы есть описатели событий мыши в атрибутах - error
                result.Element = PrimitiveElements.Self;
                // Не любой контрол закрашен целиком, возможны значительные прогалы, нельзя привязываться только к пиксел серии,
                // необходимо определять положение курсора внутри контрола и делать overlap
                result.IsOutline = false;
            }
            return result;
        }      

        #endregion
        
        #region Manipulators

        protected override Manipulator CreateManipulator()
        {
            return new Ralvatix.GraphicEngine.Design.ControlHostManipulator(this);
        }

        #endregion

        #region Miscellaneous

        public override string ToString()
        {
            return Strings.Control;
        }

        // используется при дублировании примитива
        public override object Clone()
        {
            ControlHost controlHost = (ControlHost) base.Clone();
            controlHost.m_controlState = null;
            controlHost.m_controlType = null;
            controlHost.m_control = null;
            if (m_control != null)
            {
                controlHost.m_controlType = m_control.GetType();
            }
            if (m_controlType != null)
            {
                controlHost.m_controlType = m_controlType;
            }
            // сохраняем состояние указанного контрола.
            if (m_control != null)
            {
                PrepareControlState();
            }
            if (m_controlState != null)
            {
                MemoryStream ms = new MemoryStream();
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, m_controlState);
                ms.Position = 0;
                controlHost.m_controlState = formatter.Deserialize(ms);
            }
            // создаем унаследованный контрол - здесь же контрол не считывается из DesignerHost - учесть в derived классах.
            controlHost.Initialize();
            return controlHost;
        }

        // размещаем контрол на новом месте
        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();
            // размещаем контрол
            SetControlBounds(new RectangleF(X, Y, Width, Height));
        }

        public override void Dispose()
        {
            if (m_control != null)
            {
                m_control.Dispose();    //разрушаем созданный контрол, иначе он останется в памяти
            }
            base.Dispose();
        }

        #endregion

        #region Interface ICustomTypeDescriptor

        #region ICustomTypeDescriptor Members

        public virtual AttributeCollection GetAttributes()
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetAttributes(this, true);
            }
            return TypeDescriptor.GetAttributes(m_control);
        }

        public virtual string GetClassName()
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetClassName(this, true);
            }
            return TypeDescriptor.GetClassName(m_control);
        }

        public virtual string GetComponentName()
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetComponentName(this, true);
            }
            return TypeDescriptor.GetComponentName(m_control);
        }

        public virtual TypeConverter GetConverter()
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetConverter(this, true);
            }
            return TypeDescriptor.GetConverter(m_control);
        }

        public virtual EventDescriptor GetDefaultEvent()
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }
            return TypeDescriptor.GetDefaultEvent(m_control);
        }

        public virtual PropertyDescriptor GetDefaultProperty()
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }
            return TypeDescriptor.GetDefaultProperty(m_control);
        }

        public virtual object GetEditor(Type editorBaseType)
        {
            if (m_control == null)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType);
            }
            return TypeDescriptor.GetEditor(m_control, editorBaseType);
        }

        public virtual EventDescriptorCollection GetEvents()
        {
            return GetEvents(null);
        }

        public virtual EventDescriptorCollection GetEvents(System.Attribute[] attributes)
        {
            EventDescriptorCollection baseHostEvents = TypeDescriptor.GetEvents(this, attributes, true);
            EventDescriptorCollection controlsEvents = null;
            if (m_control != null)
            {
                controlsEvents = TypeDescriptor.GetEvents(m_control, null, true);
            }
            EventDescriptor[] allItems = new EventDescriptor[baseHostEvents.Count + (controlsEvents != null ? controlsEvents.Count : 0)];

            // добавляем базовые параметры примитива
            for (int i = 0; i < baseHostEvents.Count; i++)
            {
                allItems[i] = new
                    EventDescriptorWrapper(baseHostEvents[i], this);
            }
            // добавляем параметры контрола
            if (controlsEvents != null)
            {
                for (int i = 0; i < controlsEvents.Count; i++)
                {
                    allItems[i + baseHostEvents.Count] = new
                        EventDescriptorWrapper(controlsEvents[i],
                        m_control);
                }
            }
            EventDescriptorCollection returnCollection
                = new EventDescriptorCollection(allItems);
            return returnCollection;
        }

        public virtual PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public virtual PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            PropertyDescriptorCollection hostProperties = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection controlProperties = m_control != null
                        ? TypeDescriptor.GetProperties(m_control, null, true)
                        : null;
            int nCount = controlProperties != null ? controlProperties.Count : 0;
            PropertyDescriptor[] allItems = new PropertyDescriptor[hostProperties.Count + nCount];
            // добавляем свойства графического примитива
            int nItem = 0;
            foreach (PropertyDescriptor propertyDescriptor in hostProperties)
            {
                TransformAttribute attr =
                    propertyDescriptor.Attributes[typeof(TransformAttribute)] as TransformAttribute;

                if (AlgorithmsRegistry.HasAlgorithms(propertyDescriptor.PropertyType)
                    && attr != null && attr.IsTransform && !propertyDescriptor.IsReadOnly)
                {
                    allItems[nItem++] = new PropertyDescriptorWrapper(propertyDescriptor, this, false,
                                                      new System.Attribute[] { new TransformAttribute() });
                }
                else
                {
                    allItems[nItem++] = new PropertyDescriptorWrapper(propertyDescriptor, this, false);
                }
            }
            // добавляем свойства контрола
            if (controlProperties != null)
            {
                foreach (PropertyDescriptor propertyDescriptor in controlProperties)
                {
                    allItems[nItem++] = new PropertyDescriptorWrapper(propertyDescriptor, m_control, false, null, 
                        delegate
                            {
                                 MarkDirty();
                        }
                  );
                    // здесь не надо удалять предыдущие свойства контрола - они заведомо различны - их остается много, лишние проверяться не будут
                }
            }

            // create a collection from our array of property items
            PropertyDescriptorCollection returnCollection
                        = new PropertyDescriptorCollection(allItems);

            return returnCollection;
        }

        public virtual object GetPropertyOwner(PropertyDescriptor pd)
        {
            PropertyDescriptorWrapper dp = pd as PropertyDescriptorWrapper;
            if (dp != null)
            {
                return dp.Owner;
            }
            return this;
        }

        #endregion

        public void SetPropertyValue(string propertyName, object value)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, null, true);
            foreach (PropertyDescriptor pd in pdc)
            {
                if (pd.Name == propertyName)
                {
                    ((PropertyDescriptor)
                    new PropertyDescriptorWrapper(pd, this, false)).SetValue(this, value);
                    return;
                }
            }
        }

        #endregion

        #region AssemblyResolve

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Used in run-time. Load AxInterop.dll from KPP directory
            if (args.Name.StartsWith("Ax"))
            {
                IPathProvider provider = OwnerObject as IPathProvider;
                if (provider != null)
                {
                    Assembly axAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(provider.FullFileName),
                                                                         args.Name.Split(',')[0] + ".dll"));
                    return axAssembly;
                }
            }
            return null;
        }

        #endregion

        #region Eventhandlers
        
        // обработчик события изменения размеров контрола
        private void Control_SizeChanged(object sender, EventArgs e)
        {
        }

        // событие отслеживания размещения контрола
        private void Control_LocationChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region Specific event handler registration

        protected internal override void InternalOnOpen()
        {
            base.InternalOnOpen();
            // процедура обработчика пытается загрузить библиотеку AxInterop - находит напрямую, так как прописано сopy local, DevExpress
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        protected internal override void InternalOnClose()
        {
            base.InternalOnClose();
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(OnAssemblyResolve);
        }

        #endregion
        
        #region TreeWalking

        public override void AcceptVisitor(Visitor visitor)
        {
            ArrayList children = new ArrayList();
            if (visitor.IsGoChild())
            {
                if (IsContainer)
                {
                    children.AddRange(Items);
                }
                children.AddRange(Reactions);
                children.AddRange(Transformations);
                children.Add(ScriptModule);
                children.Add(Control);
            }
            else
            {
                children.Add(Parent);
            }
            visitor.Visit(this, children.ToArray());
        }

        #endregion
    }
}
