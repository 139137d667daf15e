/*
 * Defines an emulated tag whose Value attribute climbs by a fixed step at a set period while the
 * project runs. The descriptor sets up the tag type and its default attributes in the project
 * library and handles persistence. OnDesignModeChanging creates the nested Runtime on start and
 * disposes it on stop. On each emulator timer tick, Runtime reads Delta and Frequency through the
 * owning tagged object's data access. It then writes every sample that fell due since the last
 * tick, each with its own timestamp, so gaps between ticks are filled in.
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
	
	[Serializable]
	[LDisplayName("TagDescriptorIncrementName")]
	public class TagDescriptorIncrement : TagDescriptor
	{
		#region Constants
	
		/// <summary>
		/// Serialize writes this after the base data and the deserializing constructor checks it,
		/// so the two must stay in step.
		/// </summary>
		private const int Version = 1;

		private const string Value = "Value";
		private const string Delta = "Delta";
		private const string Frequency = "Frequency";
		private const string Hi = "Hi";
		private const string HiHi = "HiHi";
		private const string Lo = "Lo";
		private const string LoLo = "LoLo";

		#endregion
		
		/// <summary>
		/// Library folder key under which the shared increment tag type is kept; the sinus tag uses
		/// a different key.
		/// </summary>
		private const string LibFolderName = "{12CA7F5B-C31F-4b37-B3A1-62E06D8333A0}";
		private TagDescriptorIncrement.Runtime m_runtime;
		
		/// <summary>
		/// The tag type is built, or taken from the library, before the base constructor runs,
		/// which is why CreateTagDescriptorType is static.
		/// </summary>
		public TagDescriptorIncrement(IProjectItem projectItem, string name) : base(name, CreateTagDescriptorType(projectItem))
		{}

		protected TagDescriptorIncrement(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		private TagDescriptorIncrement(ICustomDeserializer deserializer) :base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
		}
				
		public static object Load(ICustomDeserializer deserializer)
		{
			return new TagDescriptorIncrement(deserializer);
		}

		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if(ProjectItem != null)
			{
				TagDescriptorType type = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, TagDescriptorType, LibFolderName, true);
				TagDescriptorTypeLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)type.Owner, null, PathType.Absolute);
			}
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
		
		#region Serialize
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
		}
		#endregion

		private static TagDescriptorType CreateTagDescriptorType(IProjectItem projectItem)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");

			TagDescriptorType type = new TagDescriptorType();		
			// Defaults: Value starts at 0 and Delta is 1 per step. Frequency is 250, which Runtime
			// uses as the step period in milliseconds. The alarm limits are ±0.8 and ±0.9.
			type.AttributeDescriptors.Add(new AttributeDescriptor(Value, Strings.Value, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(0d), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Delta, Strings.Delta, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(    1d), false));			
			type.AttributeDescriptors.Add(new AttributeDescriptor(Frequency, Strings.Frequency, AttributeValue.TypeCode.Int32, AttributeFlags.Logging, new AttributeValue(250), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Hi, Strings.Hi, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(    0.8), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(HiHi, Strings.HiHi, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(   0.9), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(Lo, Strings.Lo, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(    -0.8), false));
			type.AttributeDescriptors.Add(new AttributeDescriptor(LoLo, Strings.LoLo, AttributeValue.TypeCode.Double, AttributeFlags.Logging, new AttributeValue(   -0.9), false));
			return Utilities.EnsureTagDescriptorTypeExistsInLib(projectItem, type, LibFolderName, true);
		}

		/// <summary>
		/// Exists for one run. Without data access from the owner's Owner.Owner it logs a warning
		/// and every tick returns at once. It also needs an IEmulatorManager service from the
		/// owner.
		/// </summary>
		private class Runtime : IDisposable, IAttributeChangedCallback
		{
			private readonly TagDescriptorIncrement m_owner;
			private readonly ITaggedObjectDataAccess m_dataAccess;
			private readonly IEmulatorManager m_manager;
			
			private double m_value;

			/// <summary>
			/// Step period in milliseconds; ReadFrequency never lets it go below 100.
			/// </summary>
			private int m_frequency = 100;

			/// <summary>
			/// Guards m_frequency, m_value and m_lastTime, which the timer tick and Frequency
			/// change notifications both use.
			/// </summary>
			private readonly object m_sync = new object();
			private DateTime m_lastTime = DateTime.UtcNow;

			public Runtime(TagDescriptorIncrement owner)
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
					// Resumes from the stored Value rather than restarting at zero.
					m_value = m_dataAccess.GetValue(m_owner.Name, Value).AsDouble;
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
				// If the clock has gone back, lastTime is moved so that exactly one sample is due
				// at once, stamped 1 ms before now. Without this, nothing would be emitted until
				// the clock passed lastTime again.
				if (curentTime < lastTime)
				{
					lastTime = curentTime - TimeSpan.FromMilliseconds(frequency + 1);
				}
				
				if ((curentTime - lastTime).TotalMilliseconds > frequency)
				{
					// Delta is read once per tick, so every catch-up sample in the batch uses the
					// same step.
					double delta = m_dataAccess.GetValue(m_owner.Name, Delta).AsDouble;
					List<AttributeValue> values = new List<AttributeValue>(10);
					lock (m_sync)
					{
						// Create history value
						while ((curentTime - lastTime).TotalMilliseconds > frequency)
						{
							// Example: frequency is 250, lastTime is t and now is t+1000 ms.
							// Samples are stamped t+250, t+500 and t+750 with values v, v+delta
							// and v+2·delta. The loop stops with 250 ms left, so m_value ends at
							// v+3·delta and m_lastTime at t+750, and the leftover time counts
							// toward the next tick.
							AttributeValue value = new AttributeValue(this.m_value);
							DateTime historyTime = lastTime.AddMilliseconds(frequency);
							if (historyTime < curentTime)
							{
								value.LastChangingTime = historyTime.Ticks;
								values.Add(value);						
								lastTime = lastTime.AddMilliseconds(frequency);
							}						

							this.m_value += delta;
						}

						m_lastTime = lastTime;
					}

					// Save history
					foreach(AttributeValue value in values)
					{
						// Writes happen after the lock is released, so m_sync covers only the
						// arithmetic.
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

				int frequency = m_dataAccess.GetValue(m_owner.Name, TagDescriptorIncrement.Frequency).AsInt32;
				// A period under 100 ms, including 0 or a negative value, is raised to 100. It is
				// written back so the stored attribute matches, and reported to the trace log.
				if(frequency < 100)
				{					
					frequency = 100;
					m_dataAccess.SetValue(m_owner.Name, TagDescriptorIncrement.Frequency, new AttributeValue(frequency));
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
