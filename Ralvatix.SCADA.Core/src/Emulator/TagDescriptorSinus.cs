/*
 * Defines an emulated tag whose Value attribute follows a sine wave that advances one degree per
 * Frequency period, scaled by Amplitude and shifted by Offset. The descriptor builds the tag type
 * and its default attributes in the project library and handles persistence. OnDesignModeChanging
 * creates a nested Runtime when the project starts and disposes it when it stops. On each emulator
 * timer tick, Runtime writes every sample due since the last tick, each with its own timestamp, so
 * late ticks still leave an evenly spaced history.
 */
namespace Ralvatix.SCADA.Core.Emulator
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.Security.Permissions;	
	using System.Collections.Generic;
	
	using Ralvatix.Tools;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Utilities;

	using Ralvatix.ObjectModel;
	using Ralvatix.ObjectModel.AttributeManaging;
	using Ralvatix.ObjectModel.TagManaging;	
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.Binding;

	using Ralvatix.SCADA.Core.Resources;


	using Ralvatix.ObjectModel.HistoricalService;
	
	[Serializable]
	[LDisplayName("TagDescriptorSinusName")]
	public class TagDescriptorSinus : TagDescriptor
	{
		#region Constants
	
		/// <summary>
		/// Serialize writes this after the base data and the deserializing constructor checks it,
		/// so the two must stay in step.
		/// </summary>
		private const int Version = 1;

		private const string Value = "Value";
		private const string Amplitude = "Amplitude";
		private const string Offset = "Offset";
		private const string Frequency = "Frequency";
		private const string Hi = "Hi";
		private const string HiHi = "HiHi";
		private const string Lo = "Lo";
		private const string LoLo = "LoLo";

		#endregion
		
		/// <summary>
		/// Library folder key for the shared sinus tag type, kept apart from the increment tag's
		/// key.
		/// </summary>
		private const string LibFolderName = "{D250EFDD-F7DA-47f8-AA18-4755C0D5AB62}";
		private TagDescriptorSinus.Runtime m_runtime;
		
		/// <summary>
		/// The tag type is built, or taken from the library, before the base constructor runs.
		/// </summary>
		public TagDescriptorSinus(IProjectItem projectItem, string name) : base(name, CreateTagDescriptorType(projectItem))
		{}

		protected TagDescriptorSinus(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Constraints.CheckNotNull(info, "info");						
		}

		private TagDescriptorSinus(ICustomDeserializer deserializer) :base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);			
		}
				
		public static object Load(ICustomDeserializer deserializer)
		{
			return new TagDescriptorSinus(deserializer);
		}

		#region template override: OnDesignModeChanging
		/// <summary>
		/// A new Runtime is created when the item is Starting (Play) and disposed when it is Stopping,
		/// which detaches it from the timer and from attribute notifications.
		/// </summary>
		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			base.OnDesignModeChanging(state);
			if(state == ProjectItemState.Starting)
			{
				m_runtime = new Runtime(this);
			}

			if(state == ProjectItemState.Stopping && m_runtime != null)
			{
				m_runtime.Dispose();
			}
		}
		#endregion

		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if(ProjectItem != null)
			{
				TagDescriptorType type = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, TagDescriptorType, LibFolderName, true);
				TagDescriptorTypeLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)type.Owner, null, PathType.Absolute);
			}
		}

		#region Serialize
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize (serializer);
			serializer.Write(Version);
		}
		#endregion

		private static TagDescriptorType CreateTagDescriptorType(IProjectItem projectItem)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");

			TagDescriptorType type = new TagDescriptorType();
			// The defaults give a wave between -1 and 1 (Amplitude 1, Offset 0) with a 250 ms
			// step. The alarm limits ±0.8 and ±0.9 sit inside that swing.
			type.AttributeDescriptors.Add(new AttributeDescriptor(Value, Strings.Value, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(0d), false));			
			type.AttributeDescriptors.Add(new AttributeDescriptor(Amplitude, Strings.Amplitude, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(1d), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Offset, Strings.Offset, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(0d), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Frequency, Strings.Frequency, AttributeValue.TypeCode.Int32, AttributeFlags.Logging, new AttributeValue(250), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Hi, Strings.Hi, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(0.8), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(HiHi, Strings.HiHi, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(0.9), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Lo, Strings.Lo, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(-0.8), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(LoLo, Strings.LoLo, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(-0.9), false));
		
			// The library call's return value is what the constructor passes to the base.
			return Utilities.EnsureTagDescriptorTypeExistsInLib(projectItem, type, LibFolderName, true);
		}

		/// <summary>
		/// Exists for one run. Without data access from the owner's Owner.Owner it logs a warning
		/// and every tick returns at once. It also needs an IEmulatorManager service from the
		/// owner.
		/// </summary>
		private class Runtime : IDisposable, IAttributeChangedCallback
		{
			private readonly TagDescriptorSinus m_owner;
			private readonly ITaggedObjectDataAccess m_dataAccess;
			private readonly IEmulatorManager m_manager;
						
			/// <summary>
			/// Current angle in degrees, kept in the range 0 to 359. It always starts at 0 on each
			/// run, unlike the increment tag, which resumes from the stored Value.
			/// </summary>
			private int m_degree;
			/// <summary>
			/// Step period in milliseconds. It starts at 0 but is set by ReadFrequency whenever
			/// data access exists, and it is never below 100.
			/// </summary>
			private int m_frequency;			
			
			/// <summary>
			/// Guards m_frequency, m_degree and m_lastTime, which the timer tick and Frequency
			/// notifications both use.
			/// </summary>
			private readonly object m_sync = new object();
			private DateTime m_lastTime = DateTime.UtcNow;
				
			public Runtime(TagDescriptorSinus owner)
			{
				this.m_owner = owner;

				ITaggedObjectTreeNode taggedObject = this.m_owner.Owner.Owner as ITaggedObjectTreeNode;
				if (taggedObject != null)
				{
					this.m_dataAccess = taggedObject.DataAccess;					
				}

				if (this.m_dataAccess == null)
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не найден интерфейс обмена данными у \"{0}\"", ((INamed)this.m_owner.Owner).FullName));
				}
				
				if (m_dataAccess != null)
				{					
					// Subscribing before the first ReadFrequency means later Frequency edits reach
					// OnAttributeChanged for the rest of the run.
					m_dataAccess.Advise(m_owner.Name, Frequency, this);
				}
				
				ReadFrequency();
				
				m_manager = (IEmulatorManager)m_owner.GetService(typeof (IEmulatorManager));
				m_manager.TimerTick += OnTimerTick;
			}

			public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
			{
				if (tag.Equals(m_owner.Name) && attribute.Equals(Frequency))
				{
					ReadFrequency();
				}
			}

			/// <summary>
			/// Removes both subscriptions made by the constructor.
			/// </summary>
			public void Dispose()
			{
				if (m_dataAccess != null)
				{
					m_dataAccess.Unadvise(m_owner.Name, Frequency, this);
				}
				
				m_manager.TimerTick -= OnTimerTick;
			}

			private void OnTimerTick(object sender, EventArgs e)
			{
				if (m_dataAccess == null)
				{
					return;
				}

				int frequency;
				DateTime lastTime;
				lock(m_sync)
				{
					frequency = m_frequency;				
					lastTime = m_lastTime;
				}
				
				DateTime curentTime = DateTime.UtcNow;				
				if (curentTime < lastTime)
				{
					// If the clock has gone back, one sample is made due at once, stamped 1 ms
					// before now, rather than waiting for time to pass lastTime again.
					lastTime = curentTime - TimeSpan.FromMilliseconds(frequency + 1);
				}
				
				if ((curentTime - lastTime).TotalMilliseconds > frequency)
				{
					// Amplitude and Offset are read once per tick, so all samples in one catch-up
					// batch share them.
					double amplitude = m_dataAccess.GetValue(m_owner.Name, TagDescriptorSinus.Amplitude).AsDouble;
					double offset = m_dataAccess.GetValue(m_owner.Name, TagDescriptorSinus.Offset).AsDouble;					
					List<AttributeValue> values = new List<AttributeValue>(10);
					lock (m_sync)
					{
						// Create history value
						while ((curentTime - lastTime).TotalMilliseconds > frequency)
						{
							// Degrees are converted to radians. With Amplitude 2 and Offset 1,
							// angle 30 gives sin(π/6)·2+1 = 2 and angle 270 gives -2+1 = -1.
							double value = Math.Sin(Math.PI * m_degree / 180d) * amplitude + offset;
							AttributeValue avalue = new AttributeValue(value);
							// Each sample is stamped one period after the previous one. With
							// period 250, last t and now t+600, samples land at t+250 and t+500.
							// That leaves 100 ms toward the next tick and advances the angle by 2.
							DateTime historyTime = lastTime.AddMilliseconds(frequency);
							if (historyTime < curentTime)
							{
								avalue.LastChangingTime = historyTime.Ticks;
								values.Add(avalue);						
								lastTime = lastTime.AddMilliseconds(frequency);
							}							

							m_degree ++;

							// The angle wraps on reaching 360, so 360 and 0 are not both
							// emitted and one cycle is 360 steps; at 250 ms that is 90 s.
							if(m_degree >= 360)
							{
								m_degree = 0;
							}
						}

						m_lastTime = lastTime;
					}

					// Save history
					foreach(AttributeValue value in values)
					{
						// Values are written in time order after the lock is released, so m_sync
						// covers only the calculation.
						m_dataAccess.SetValue(m_owner.Name, Value, value);
					}
				}
			}			

			private void ReadFrequency()
			{				
				if (m_dataAccess == null)
				{
					return;
				}

				int frequency = m_dataAccess.GetValue(m_owner.Name, TagDescriptorSinus.Frequency).AsInt32;
				// A period under 100 ms is raised to 100, stored back to the attribute and
				// reported to the trace log.
				if(frequency < 100)
				{					
					frequency = 100;
					m_dataAccess.SetValue(m_owner.Name, TagDescriptorSinus.Frequency, new AttributeValue(frequency));
					ObjectModelLog.Trace.TraceInformation(Strings.InvalidFrequency);
				}

				lock(m_sync)
				{
					m_frequency = frequency;
				}
			}
		}
	}
}
