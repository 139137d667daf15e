/*
 * Keeps a primitive on a sibling PathLine and ties its position along that line to a numeric bound
 * value scaled between SliderInfo.MinValue and SliderInfo.MaxValue. Data moves both ways. When the
 * user drags, the script built by GenerateScript calls the static FunctionExpression, which snaps
 * the primitive to the line, turns the distance into a value and writes it to the bound value.
 * When the bound value changes while DesignMode is off, OnAttributeChanged moves the call to the
 * host's UI thread and AttributeChanged moves the primitive to match. The ChangeByDraging flag is
 * set around the write so that the change callback caused by a drag does not move the primitive a
 * second time.
 */
using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;

using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Algorithms;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
	// class AlgorithmSlider
    /// <summary>
    /// The algorithm of Slider
    /// </summary>
    [Serializable]
	[ReactionSupport]
    public class AlgorithmSlider : Algorithm, 
        ITuningControlHolder, 
        IActiveAlgorithm, 
        IDeserializationCallback, 
        IValueChangedCallback
	{
        #region Fields

        /// <summary>
        /// The binded value
        /// </summary>
        [NonSerialized]
        private BoundValue _bindedValue;

        /// <summary>
        /// The control of algorithm desgning in editor
        /// </summary>
        [NonSerialized]
        private AlgorithmSliderTuningControl _tuningControl;

        /// <summary>
        /// 用于记录值是否是通过拖动变化的，由于阻止以属性值变化的形式响应属性变化
        /// </summary>
        [NonSerialized]
        private bool _changeByDraging;

        /// <summary>
        /// 算法的设计模式属性
        /// </summary>
        [NonSerialized]
        private bool _designMode = true;

        /// <summary>
        /// The information of slider
        /// </summary>
        private SliderInfo _sliderInfo;

        #endregion //Fields

        #region Methods

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlgorithmSlider"/> class.
        /// </summary>
        public AlgorithmSlider()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AlgorithmSlider"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		public AlgorithmSlider(SerializationInfo info, 
                               StreamingContext context)
            : base(info, context)
		{
			// Only the field is set here, so no Changed handler is attached yet; OnDeserialization
			// attaches it once the object graph is complete.
			_sliderInfo = (SliderInfo)info.GetValue("_sliderInfo", 
													typeof(SliderInfo));
		}

        #endregion //.ctor

        #region Properties

        /// <summary>
        /// Gets or sets the information of slider.
        /// </summary>
        public SliderInfo SliderInfo
        {
            get
            {
                // Created on first read and subscribed at once, so edits to the default settings
                // still raise OnSliderInfoChanged.
                if (_sliderInfo == null)
                {
                    _sliderInfo = new SliderInfo();
                    _sliderInfo.Changed += new EventHandler(OnSliderInfoChanged);
                }
                return _sliderInfo;
            }
            set
            {
                // Assigning the same instance again returns early, so the handler is never
                // attached twice.
                if (_sliderInfo == value)
                    return;
                if (_sliderInfo != null)
                {
                    // The old instance is detached so its later edits no longer mark this
                    // algorithm's owner dirty.
                    _sliderInfo.Changed -= new EventHandler(OnSliderInfoChanged);
                }
                _sliderInfo = value;
                if (_sliderInfo != null)
                {
                    _sliderInfo.Changed += new EventHandler(OnSliderInfoChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the changedbydraging.
        /// </summary>
        public bool ChangeByDraging
        {
            // Set to true by FunctionExpression just before it writes the bound value, and cleared
            // by AttributeChanged or at the end of FunctionExpression.
            get { return _changeByDraging; }
            set { _changeByDraging = value; }
        }

        #endregion //Properties

        #region Callback IAgorithmChangedCallback


        /// <summary>
        /// 属性值变化响应函数
        /// </summary>
        /// <param name="sender"></param>
        private void AttributeChanged(object sender)
        {
            // A change caused by a drag has already placed the primitive, so the flag is consumed
            // here and nothing moves.
            if (ChangeByDraging)
            {
                ChangeByDraging = false;
                return;
            }
            ChangeByDraging = false;
            // Nothing happens unless the client is a primitive that has both a Host and a
            // Mnemoscheme.
            Primitive me = this.Client as Primitive;
            if (me == null || me.Host == null || me.Mnemoscheme == null)
                return;

            IPrimitiveContainer parent = me.Parent as IPrimitiveContainer;
            if (parent == null)
                return;
            // The path is looked up by SliderInfo.PathInfo.ID among the primitives of the slider's
            // own parent container.
            PathLine line = parent.GetPrimitive(SliderInfo.PathInfo.ID) as PathLine;
            if (line == null)
                return;

            // The line's end points are its local (0,0) and (Width,Height) in host coordinates,
            // and lineLength is the diagonal of their bounding box.
            float lineX1 = line.LocalToHost(new PointF(0, 0)).X;
            float lineY1 = line.LocalToHost(new PointF(0, 0)).Y;
            float lineX2 = line.LocalToHost(new PointF(line.Width, line.Height)).X;
            float lineY2 = line.LocalToHost(new PointF(line.Width, line.Height)).Y;
            float minLineX = Math.Min(lineX1, lineX2);
            float maxLineX = Math.Max(lineX1, lineX2);
            float minLineY = Math.Min(lineY1, lineY2);
            float maxLineY = Math.Max(lineY1, lineY2);
            float lineLength = (float)Math.Sqrt(Math.Pow((maxLineX - minLineX), 2) + Math.Pow((maxLineY - minLineY), 2));

            float x1 = me.LocalToHost(new PointF(0.0f, 0.0f)).X;
            float y1 = me.LocalToHost(new PointF(0.0f, 0.0f)).Y;
            float x2 = me.LocalToHost(new PointF(me.Width, me.Height)).X;
            float y2 = me.LocalToHost(new PointF(me.Width, me.Height)).Y;
            // Half of the primitive's host-space extent; adding it to the top-left corner gives
            // the centre, which is the point kept on the line.
            float offsetX = -0.5f * (x1 - x2);
            float offsetY = -0.5f * (y1 - y2);

            float minValue = SliderInfo.MinValue;
            float maxValue = SliderInfo.MaxValue;
            float posMin = 0;
            float posMax = lineLength;
            AttributeValue av = ((BoundValue)sender).GetValue();
            float value = av.AsSingle;
            float mX = 0.0f;
            float mY = 0.0f;
            // The value is scaled linearly onto the length. For example, with range 0..100, value
            // 25 and length 200, pos1 is 25*200/100 = 50. A zero range places the slider at
            // position 0.
            float pos1 = (value - minValue) * (posMax - posMin);
            if ((maxValue - minValue) != 0)
            {
                pos1 = pos1 / (maxValue - minValue);
            }
            else
            {
                pos1 = 0;
            }
            float pos = posMin + pos1;
            // An inverse scale measures from the far end, so position 50 on a line of length 200
            // becomes 150.
            if (SliderInfo.ScaleDirection == ScaleDirection.InverseScale)
            {
                pos = posMax - pos;
            }
            // For a vertical line, x is fixed and y counts from the top of the bounding box.
            if (minLineX == maxLineX && minLineY != maxLineY)
            {
                mX = minLineX;
                mY = pos + minLineY;
            }
            // For a horizontal line, y is fixed and x counts from the left of the bounding box.
            if (minLineX != maxLineX && minLineY == maxLineY)
            {
                mY = minLineY;
                mX = pos + minLineX;
            }
            // For a sloped line, the point moves from end point (lineX1,lineY1) towards the other
            // end, splitting pos over both axes in proportion to the line's slope. A zero-length
            // line matches no branch and is handled by the clamps below.
            if (minLineX != maxLineX && minLineY != maxLineY && lineLength != 0)
            {
                float dX = maxLineX - minLineX;
                float dY = maxLineY - minLineY;
                float moveX = dX * pos / lineLength;
                float moveY = dY * pos / lineLength;
                if (lineX1 > lineX2)
                {
                    mX = lineX1 - moveX;
                }
                else
                {
                    mX = lineX1 + moveX;
                }
                if (lineY1 > lineY2)
                {
                    mY = lineY1 - moveY;
                }
                else
                {
                    mY = lineY1 + moveY;
                }
            }
            // Clamping to the bounding box keeps values outside the range at the line's ends. For
            // example, value 150 on range 0..100 gives pos 300, which is clamped to the far end.
            if (mX < minLineX)
            {
                mX = minLineX;
            }
            if (mX > maxLineX)
            {
                mX = maxLineX;
            }
            if (mY < minLineY)
            {
                mY = minLineY;
            }
            if (mY > maxLineY)
            {
                mY = maxLineY;
            }
            // Turns the target centre back into a target top-left corner.
            mX -= offsetX;
            mY -= offsetY;
            // The offset between the target (converted into the parent's local coordinates) and
            // the primitive's current origin is added to Location, which moves the primitive by
            // that difference.
            float deltaX = me.Parent.HostToLocal(new PointF(mX, mY)).X - me.LocalToHost(new PointF(0.0f, 0.0f), false).X;
            float deltaY = me.Parent.HostToLocal(new PointF(mX, mY)).Y - me.LocalToHost(new PointF(0.0f, 0.0f), false).Y;
            PointF newPos = new PointF(me.Location.X + deltaX, me.Location.Y + deltaY);
            me.Location = newPos;
            me.RedrawAll();
        }

        /// <summary>
        /// Change notifications can arrive on another thread. In that case the work is queued to
        /// the host control's thread with BeginInvoke and runs later; otherwise it runs at once.
        /// </summary>
        public void OnAttributeChanged(BoundValue sender)
        {
            Primitive me = this.Client as Primitive;
            if (me == null || me.Host == null)
                return;
            if (me.Host.InvokeRequired)
            {
                me.Host.BeginInvoke(new Action<BoundValue>(AttributeChanged), sender);
                return;
            }
            AttributeChanged(sender);
        }

        #endregion //Callback IAgorithmChangedCallback

        #region Callback sliderinfo

        /// <summary>
        /// Any edit to SliderInfo raises the algorithm-changed notification and marks the owner
        /// dirty.
        /// </summary>
        private void OnSliderInfoChanged(object sender, EventArgs e)
        {
            OnAlgorithmChanged();
            IDirtyState me = (IDirtyState)Owner;
            me.IsDirty = true;
        }

        #endregion //Callback sliderinfo

        #region PublicFunction

        /// <summary>
        /// 滑块表达式的方法体
        /// </summary>
        /// <param name="sender">滑块的布局图对象</param>
        /// <param name="e">拖动参数</param>
        /// <param name="boundValue">绑定的属性值</param>
        /// <param name="moduleClient">脚本模块客户端</param>
        /// <param name="algorihtmGUID">Guid算法标识</param>
        public static void FunctionExpression(object sender,
                                              EventArgs e,
                                              BoundValue boundValue,
                                              IScriptModuleClient moduleClient, Guid algorihtmGUID)
        {
            // Called by the script text from GenerateScript on each drag event. The algorithm
            // instance is found again through the module client by its Id.
            Primitive me = sender as Primitive;
            if (me == null)
                return;
            AlgorithmSlider aSlider = ((IAlgorithmBasedScriptModuleClient)moduleClient).GetAlgorithm(algorihtmGUID) as AlgorithmSlider;
            if (aSlider == null)
                return;

            IPrimitiveContainer parent = me.Parent as IPrimitiveContainer;
            if (parent == null)
                return;
            SliderInfo sliderInfo = aSlider.SliderInfo;
            PathLine line = parent.GetPrimitive(sliderInfo.PathInfo.ID) as PathLine;
            if (line == null)
                return;

            float lineX1 = line.LocalToHost(new PointF(0, 0)).X;
            float lineY1 = line.LocalToHost(new PointF(0, 0)).Y;
            float lineX2 = line.LocalToHost(new PointF(line.Width, line.Height)).X;
            float lineY2 = line.LocalToHost(new PointF(line.Width, line.Height)).Y;
            float minLineX = Math.Min(lineX1, lineX2);
            float maxLineX = Math.Max(lineX1, lineX2);
            float minLineY = Math.Min(lineY1, lineY2);
            float maxLineY = Math.Max(lineY1, lineY2);
            float lineLength = (float)Math.Sqrt(Math.Pow((maxLineX - minLineX), 2) + Math.Pow((maxLineY - minLineY), 2));

            float x1 = me.LocalToHost(new PointF(0.0f, 0.0f)).X;
            float y1 = me.LocalToHost(new PointF(0.0f, 0.0f)).Y;
            float x2 = me.LocalToHost(new PointF(me.Width, me.Height)).X;
            float y2 = me.LocalToHost(new PointF(me.Width, me.Height)).Y;
            float offsetX = -0.5f * (x1 - x2);
            float offsetY = -0.5f * (y1 - y2);

            // The starting point is the mouse position minus the drag delta, shifted by half the
            // primitive's size. It is then forced onto the path.
            DraggingEventArgs drg = (DraggingEventArgs)e;
            float mX = drg.MousePosition.X;
            float mY = drg.MousePosition.Y;
            float minX = offsetX + mX -drg.Delta.X;
            float minY = offsetY + mY - drg.Delta.Y;
            // Vertical and horizontal lines pin only the axis that does not vary.
            if (minLineX == maxLineX && minLineY != maxLineY)
            {
                minX = minLineX;
            }
            if (minLineX != maxLineX && minLineY == maxLineY)
            {
                minY = minLineY;
            }
            // On a sloped line, the point is projected using the line equation, starting from the
            // dominant axis. For example, on line (0,0)-(100,50) the candidate (40,30) gives y =
            // 40*50/100 = 20, then x = 20*100/50 = 40, so the result is (40,20).
            if (minLineX != maxLineX && minLineY != maxLineY)
            {
                if (maxLineX - minLineX > maxLineY - minLineY)
                {
                    minY = lineY1 + (minX - lineX1) * (lineY2 - lineY1) / (lineX2 - lineX1);
                    minX = lineX1 + (minY - lineY1) * (lineX2 - lineX1) / (lineY2 - lineY1);
                }
                else
                {
                    minX = lineX1 + (minY - lineY1) * (lineX2 - lineX1) / (lineY2 - lineY1);
                    minY = lineY1 + (minX - lineX1) * (lineY2 - lineY1) / (lineX2 - lineX1);
                }
            }
            // The snapped point is clamped to the line's bounding box, so dragging past an end
            // stops there.
            if (minX < minLineX)
            {
                minX = minLineX;
            }
            if (minX > maxLineX)
            {
                minX = maxLineX;
            }
            if (minY < minLineY)
            {
                minY = minLineY;
            }
            if (minY > maxLineY)
            {
                minY = maxLineY;
            }
            // L is the distance from end point (lineX1,lineY1) to the snapped point, measured only
            // along the axes that vary.
            float L = 0;
            if (minLineX == maxLineX && minLineY != maxLineY)
            {
                L = Math.Abs(minY - lineY1);
            }
            if (minLineX != maxLineX && minLineY == maxLineY)
            {
                L = Math.Abs(minX - lineX1);
            }
            if (minLineX != maxLineX && minLineY != maxLineY)
            {
                float dx = Math.Abs(minX - lineX1);
                float dy = Math.Abs(minY - lineY1);
                L = (float)Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));
            }
            // The value is written only when there is a bound value and the range is not empty or
            // reversed; otherwise the primitive just moves.
            if (boundValue != null && sliderInfo.MinValue < sliderInfo.MaxValue)
            {
                float minValue = sliderInfo.MinValue;
                float maxValue = sliderInfo.MaxValue;
                float posMin = 0;
                float posMax = lineLength;
                // Linear mapping back from length to value. For example, with L=50, length 200 and
                // range 0..100, dL = 50*100/200 = 25, giving value 25, or 100-25 = 75 on an
                // inverse scale.
                float dL = (L - posMin) * (maxValue - minValue);
                if ((posMax - posMin) != 0)
                {
                    dL = dL / (posMax - posMin);
                }
                else
                {
                    dL = 0;
                }
                L = posMin + dL;
                float value = minValue + dL;
                if (sliderInfo.ScaleDirection == ScaleDirection.InverseScale)
                {
                    value = maxValue - (value - minValue);
                }
                AttributeValue av = new AttributeValue(AttributeValue.TypeCode.Single);
                // Set before SetValue so that the change callback it may raise is ignored by
                // AttributeChanged.
                aSlider.ChangeByDraging = true;
                av.AsSingle = value;
                boundValue.SetExMode();
			    boundValue.SetValue(av);
            }
            // The primitive is moved the same way as in AttributeChanged, from a centre point to
            // its top-left corner.
            minX -= offsetX;
            minY -= offsetY;
            float deltaX = me.Parent.HostToLocal(new PointF(minX, minY)).X - me.LocalToHost(new PointF(0.0f, 0.0f), false).X;
            float deltaY = me.Parent.HostToLocal(new PointF(minX, minY)).Y - me.LocalToHost(new PointF(0.0f, 0.0f), false).Y;
            PointF newPos = new PointF(me.Location.X + deltaX, me.Location.Y + deltaY);
            me.Location = newPos;
            me.RedrawAll();
            // Cleared here in case no callback consumed the flag.
            aSlider.ChangeByDraging = false;
        }

	    #endregion //PublicFunction

        #region OverrideFunction

        /// <summary>
        /// Initialize the corresponding algorithm of a reaction in this desinger of reactions
        /// </summary>
        /// <param name="reaction"></param>
        public void InitReaction(Reaction reaction)
        {
            // The reaction's events are replaced by a clone of the container's event whose
            // OwnerEventName is "Dragging".
            reaction.Events.Clear();
            IReactionContainer conatiner = this.Client as IReactionContainer;
            if (conatiner == null)
                return;
            Event dragEvent = null;
            foreach (Event e in conatiner.EventTypes)
            {
                if (e.OwnerEventName == "Dragging")
                {
                    dragEvent = e;
                    break;
                }
            }
            Event dEvent = dragEvent.Clone() as Event;
            reaction.Events.Add(dEvent);
        }

        /// <summary>
        /// Create a new algorithm
        /// </summary>
        /// <returns></returns>
        public override Algorithm CreateNew()
        {
            return new AlgorithmSlider();
        }

        /// <summary>
        /// The value that indicates whether it can create multiple instance in a single Client
        /// </summary>
		public override bool IsReusable 
		{
			// Returning false allows only one slider per client.
			get { return false; }
		}

        /// <summary>
        /// Configure  the container in which the algorithm is added
        /// </summary>
		public override IScriptModuleClient Client 
		{
			get { return base.Client; }
			set 
			{
                // Each time a non-null client is set, the owning reaction's events are rebuilt to
                // a single cloned "Dragging" event owned by that client. A null client leaves the
                // events unchanged.
                base.Client = value;
				if (value == null)
					return;
                Reaction reaction = this.Owner as Reaction;
                reaction.Events.Clear();
                IReactionContainer conatiner = this.Client as IReactionContainer;
                if (conatiner == null)
                    return;
                Event dragEvent = null;
                foreach (Event e in conatiner.EventTypes)
                {
                    if (e.OwnerEventName == "Dragging")
                    {
                        dragEvent = e;
                        break;
                    }
                }
                Event dEvent = dragEvent.Clone() as Event;
                dEvent.Owner = value; 
                reaction.Events.Add(dEvent);
			}
		}

        /// <summary>
        /// Brief represention of the algorithm
        /// </summary>
        public override string ToString()
        {
            return DefaultName;
        }

        /// <summary>
        /// Default name of the algorithm
        /// </summary>
        public override string DefaultName
        {
            get { return Strings.AlgorithmSliderName; }
        }

        /// <summary>
        /// Generate the code of script
        /// </summary>
        public override string GenerateScript()
        {
            // Builds a single script statement. If an argument named SliderInfo.NameForScript
            // exists, its script name with a "_" prefix is passed; otherwise the literal null is
            // passed. For an argument "Level", the output is "…FunctionExpression(sender, e,
            // _Level, Client as IScriptModuleClient, new Guid(\"<Id>\"));". FunctionExpression
            // uses the Id to find this instance again.
            string valueName = "null";
            Argument argument = (Argument)((INamedItemCollection)Client.ScriptModule.ArgumentEngine.Arguments)[SliderInfo.NameForScript];
            if (argument != null)
                valueName = "_" + argument.NameForScript;
            StringBuilder sb = new StringBuilder();
            sb.Append("Ralvatix.GraphicEngine.Primitives.Algorithms.AlgorithmSlider.FunctionExpression(sender, e, ");
            sb.Append(valueName);
            sb.Append(", Client as IScriptModuleClient, new Guid(\"");
            sb.Append(Id.ToString());
            sb.Append("\"));\n");
            return sb.ToString();
        }

        /// <summary>
        /// Check if exist user function
        /// </summary>
        /// <returns>true if exist user function</returns>
        public override bool CheckUserFunctionPremission()
        {
            return false;
        }

		#endregion OverrideFunction

		#region ISerializable Members

		/// <summary>
		/// Populates the serialization info with the object data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, 
										   StreamingContext context)
		{
			// Written under the same "_sliderInfo" key that the serialization constructor reads.
			base.GetObjectData(info, context);
			info.AddValue("_sliderInfo", _sliderInfo);
		}

		#endregion // ISerializable Members

        #region ICustomSerializable 成员

        /// <summary>
        /// Serialize <see cref="AlgorithmSlider"/> core data to serialization
        /// stream.
        /// </summary>
        /// <param name="serializer">
        /// A <see cref="CustomSerializer"/>, which is the serialization
        /// stream.
        /// </param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // Writes version 1, then SliderInfo through the property, so a default instance is
            // created and written if none exists.
            base.Serialize(serializer);
            // Version 1
            serializer.Write(1);
            CustomSerializerHelper.WriteObject(serializer, SliderInfo);
            
        }

        /// <summary>
        /// Deserialize <see cref="AlgorithmSlider"/> core data from serialization
        /// stream.
        /// </summary>
        /// <param name="deserializer">
        /// A <see cref="CustomDeserializer"/>, which is the serialization
        /// stream.
        /// </param>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            // Only version 1 is understood; any other version throws NotImplementedException. The
            // field is assigned directly, so no Changed handler is attached here.
            int version = deserializer.ReadInt32();
            // Version 1
            if (version == 1)
            {
                _sliderInfo = new SliderInfo();
                CustomSerializerHelper.ReadObject(deserializer, _sliderInfo);
                return;
            }
            // Unknown version
            throw new NotImplementedException();
        }

        #endregion //ICustomSerializable 成员

        #region ICloneable 成员
        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public override Object Clone()
        {
            // Assigning through the property attaches the copy's SliderInfo to the new object's
            // handler. The tuning control is not shared with the copy, and the copy starts in
            // design mode.
            AlgorithmSlider newObj = (AlgorithmSlider)base.Clone();
            newObj.SliderInfo = (SliderInfo)_sliderInfo.Clone();
            newObj._tuningControl = null;
            newObj._designMode = true;
            return newObj;
        }

        #endregion //ICloneable 成员

        #region IDeserializationCallback 成员

        /// <summary>
        /// On deserialization.
        /// </summary>
        /// <param name="sender">
        /// The object that initiated the callback. The functionality for this 
        /// parameter is not currently implemented.
        /// </param> 
        /// <remarks>
        /// When an object implementing the IDeserializationCallback interface 
        /// is deserialized, the common language runtime will hold any callbacks 
        /// until the object containing the IDeserializationCallback object is 
        /// fully deserialized. When that condition is met, the 
        /// OnDeserialization methods will invoke the appropriate callback for 
        /// all objects deserialized.
        /// </remarks>
        public void OnDeserialization(Object sender)
        {
            // Attaches the Changed handler that the serialization constructor left out, and
            // returns the algorithm to design mode.
            _sliderInfo.Changed += new EventHandler(OnSliderInfoChanged);
            _designMode = true;
        }

        #endregion //IDeserializationCallback 成员

        #region IActiveAlgorithm Members

        public bool IsDifferentHiderText
        {
            get { return true; }
        }

        public string HeaderText
        {
            get { return DefaultName; }
        }

        public bool IsEditEventsCommand
        {
            get { return false; }
        }

        public void AfterAddToContainer()
        {
        }

        /// <summary>
        /// Removes the events that the Client setter or InitReaction added to the owning reaction.
        /// </summary>
        public void BeforeRemoveFromContainer()
        {
            Reaction reaction = this.Owner as Reaction;
            if (reaction != null)
            {
                reaction.Events.Clear();
            }
        }

        /// <summary>
        /// Leaving design mode binds to the argument named by NameForScript. Entering it unbinds.
        /// The field changes before the argument check, so the mode still flips when no argument or
        /// binder exists.
        /// </summary>
        public bool DesignMode
        {
            get { return _designMode; }
            set 
            {
                if (value == _designMode)
                    return;
                _designMode = value;
                Argument argument = Client.ScriptModule.ArgumentEngine.GetArgument(_sliderInfo.NameForScript);
                if (argument == null || argument.ObjectBinder == null)
                    return;
                if (!value)
                {
                    // If the connection fails, a warning with the binder's saved hint path is
                    // logged and the slider stays unbound.
                    _bindedValue = argument.ObjectBinder.ConnectToBindManager(Client.Context);
                    if (_bindedValue == null)
                    {
                        if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                        {
                            Log.Warnings.TraceData(TraceEventType.Warning, 
                                                   0, 
                                                   StringUtilities.Format(Strings.ArgumentNotFound,
                                                        argument.ObjectBinder.Locator.SavedHintPath));
                        }
                        return;
                    }
                    // After registering for change callbacks, the slider is placed at the current
                    // value right away instead of waiting for the first change.
                    _bindedValue.Advise(this);
                    (this as IValueChangedCallback).OnAttributeChanged(_bindedValue);
                }
                else
                {
                    if (_bindedValue != null)
                    {
                        // Callbacks stop before the binder disconnects from the bind manager.
                        _bindedValue.Unadvise(this);
                    }
                    argument.ObjectBinder.DisconnectFromBindManager(Client.Context);
                }
            }
        }

        public virtual Control TuningControl
        {
            get
            {
                // Created on demand, and created again if the previous control was disposed.
                if (_tuningControl == null)
                {
                    _tuningControl = new AlgorithmSliderTuningControl();
                }

                if (_tuningControl.IsDisposed)
                {
                    _tuningControl = new AlgorithmSliderTuningControl();
                }
                return _tuningControl;
            }
            set
            {
                if (_tuningControl == value)
                    return;

                // Setting null disposes the current control. Any other value is cast to
                // AlgorithmSliderTuningControl.
                if (value == null)
                {
                    _tuningControl.Dispose();
                    _tuningControl = null;
                    return;
                }
                _tuningControl = (AlgorithmSliderTuningControl)value;
            }
        }

        public virtual void InitTuningControl(Control parentControl)
        {
            // The control edits this algorithm's SliderInfo instance directly, creating it first
            // if it is null.
            AlgorithmSliderTuningControl control = (AlgorithmSliderTuningControl)TuningControl;
            control.SelectedSliderInfo = SliderInfo;
        }

        public void OnDisposeTuningControl()
        {
        }

        public void Commit()
        {
        }

        #endregion
        #endregion//Methods
    }
}
