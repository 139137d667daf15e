/*
 * Emulates a digital noise tag. At design time it defines a tag type with Value, Frequency, HiHi
 * and LoLo attributes and registers it in the project library. While the project runs, a nested
 * Runtime fills Value with random 0 or 1 samples. OnDesignModeChanging creates the Runtime on
 * Starting and disposes it on Stopping. On each emulator timer tick the Runtime back-fills one
 * time-stamped sample for every Frequency milliseconds elapsed since its last sample and writes
 * them through the owning node's data access, sharing the period and last sample time with the
 * Frequency change callback under one lock.
 */
namespace Ralvatix.SCADA.Core.Emulator
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ralvatix.ObjectModel;
	using Ralvatix.ObjectModel.AttributeManaging;
	using Ralvatix.ObjectModel.Binding;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.TagManaging;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.Tools;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.SCADA.Core.Resources;

	[Serializable]
	[Resources.LDisplayName("TagDescriptorDigitalNoiseName")]
	public class TagDescriptorDigitalNoise : TagDescriptor
	{
		#region Конструкторы и финализаторы

		/// <summary>
		/// The tag type is built from projectItem before the base constructor runs;
		/// CreateTagDescriptorType checks that projectItem is not null.
		/// </summary>
		public TagDescriptorDigitalNoise(IProjectItem projectItem, string name)
			: base(name, CreateTagDescriptorType(projectItem))
		{
		}

		protected TagDescriptorDigitalNoise(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		/// <summary>
		/// The base reads its own data first; the version that Serialize wrote after it must then
		/// match Version.
		/// </summary>
		private TagDescriptorDigitalNoise(ICustomDeserializer deserializer) : base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
		}

		public static object Load(ICustomDeserializer deserializer)
		{
			return new TagDescriptorDigitalNoise(deserializer);
		}

		#endregion Конструкторы и финализаторы

		#region Методы

		/// <summary>
		/// When the descriptor moves to a project item, its tag type is registered again in that
		/// item's library folder, and TagDescriptorTypeLocator is pointed at the registered type's
		/// owner node by absolute path.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();
			if (ProjectItem != null)
			{
				TagDescriptorType t = ProjectItem.EnsureTagDescriptorTypeExistsInLib(TagDescriptorType, LibFolderName, true);
				TagDescriptorTypeLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)t.Owner, null, PathType.Absolute);
			}
		}

		/// <summary>
		/// A Runtime exists only between Starting and Stopping; disposing it removes its timer and
		/// Frequency subscriptions, so no further samples are written.
		/// </summary>
		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			base.OnDesignModeChanging(state);
			if (state == ProjectItemState.Starting)
			{
				m_runtime = new Runtime(this);
			}

			if (state == ProjectItemState.Stopping && m_runtime != null)
			{
				m_runtime.Dispose();
			}
		}

		/// <summary>
		/// Version is written after the base data, in the order the deserializing constructor reads
		/// it back.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
		}

		#endregion Методы

		#region Закрытые и защищенные члены

		/// <summary>
		/// Adds four attributes with defaults Value 0.0, Frequency 250, HiHi 1.0 and LoLo 0. It
		/// returns what EnsureTagDescriptorTypeExistsInLib yields for tdt under LibFolderName, not
		/// tdt itself.
		/// </summary>
		private static TagDescriptorType CreateTagDescriptorType(IProjectItem projectItem)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");
			var tdt = new TagDescriptorType();
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(Value, Strings.Value, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.0), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(Frequency, Strings.Frequency, AttributeValue.TypeCode.Int32, 512, new AttributeValue(250), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(HiHi, Strings.HiHi, AttributeValue.TypeCode.Double, 512, new AttributeValue(1.0), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(LoLo, Strings.LoLo, AttributeValue.TypeCode.Double, 512, new AttributeValue(0), false));

			return projectItem.EnsureTagDescriptorTypeExistsInLib(tdt, LibFolderName, true);
		}

		#endregion Закрытые и защищенные члены

		#region Внутренние классы

		private class Runtime : IDisposable, IAttributeChangedCallback
		{
			#region Конструкторы и финализаторы

			public Runtime(TagDescriptorDigitalNoise owner)
			{
				m_owner = owner;
				// Data access comes from the owner's owner. If that node is not an
				// ITaggedObjectTreeNode or has no data access, a warning is logged, and ticks and
				// frequency reads do nothing.
				var node = m_owner.Owner.Owner as ITaggedObjectTreeNode;
				if (node != null)
				{
					m_dataAccess = node.DataAccess;
				}

				if (m_dataAccess == null)
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
						StringUtilities.Format("Не найден интерфейс обмена данными у \"{0}\"", ((INamed)m_owner.Owner).FullName));
				}

				if (m_dataAccess != null)
				{
					// Subscribing to Frequency lets later edits reach OnAttributeChanged, which
					// reloads the period.
					m_dataAccess.Advise(m_owner.Name, Frequency, this);
				}

				ReadFrequency();

				// The emulator manager must be available as a service, because its TimerTick is
				// what drives sampling.
				m_manager = (IEmulatorManager)m_owner.GetService(typeof(IEmulatorManager));
				m_manager.TimerTick += OnTimerTick;
			}

			#endregion Конструкторы и финализаторы

			#region Методы

			public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
			{
				if (tag.Equals(m_owner.Name) && attribute.Equals(Frequency))
				{
					ReadFrequency();
				}
			}

			#region Члены IDisposable

			/// <summary>
			/// Undoes the constructor's subscriptions; the timer handler is removed even when no
			/// data access was found.
			/// </summary>
			public void Dispose()
			{
				if (m_dataAccess != null)
				{
					m_dataAccess.Unadvise(m_owner.Name, Frequency, this);
				}
				m_manager.TimerTick -= OnTimerTick;
			}

			#endregion Члены IDisposable

			#endregion Методы

			#region Закрытые и защищенные члены

			/// <summary>
			/// Frequency is used as a sample period in milliseconds. Example with 250 ms and the
			/// last sample 800 ms ago: samples are stamped 550, 300 and 50 ms ago. The loop then
			/// stops with 50 ms left, and that remainder is carried in m_lastTime to the next tick.
			/// </summary>
			private void OnTimerTick(object sender, EventArgs e)
			{
				//NOTE: Для каждого таймерного события значение может рассчитываться несколько раз (если частота обновления меньше чем частота таймерного события).
				//NOTE: Будут расчитанны все значения в прошлом.
				if (m_dataAccess == null)
				{
					return;
				}

				int frequency;
				DateTime lastTime;
				lock (m_sync)
				{
					frequency = m_frequency;
					lastTime = m_lastTime;
				}

				DateTime now = DateTime.UtcNow;
				// If the clock has moved behind the last sample, lastTime is set one period plus 1
				// ms before now. Exactly one sample is then produced, and the timeline restarts
				// from there.
				if (now < lastTime)
				{
					lastTime = now - TimeSpan.FromMilliseconds(frequency + 1);
				}

				if ((now - lastTime).TotalMilliseconds > frequency)
				{
					var list = new List<AttributeValue>(10);

					lock (m_sync)
					{
						while ((now - lastTime).TotalMilliseconds > frequency)
						{
							// Next(2) yields 0 or 1.
							int val = m_rand.Next(2);
							var value = new AttributeValue(val);
							DateTime valueTime = lastTime.AddMilliseconds(frequency);
							if (valueTime < now)
							{
								value.LastChangingTime = valueTime.Ticks;
								list.Add(value);
								lastTime = lastTime.AddMilliseconds(frequency);
							}
						}
						m_lastTime = lastTime;
					}

					// Samples are written outside the lock, oldest first, each carrying its own
					// time stamp.
					foreach (var value in list)
					{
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

				// Values below 100 are raised to 100, written back to the attribute and logged;
				// for example, 20 becomes 100.
				int frequency = m_dataAccess.GetValue(m_owner.Name, Frequency).AsInt32;
				if (frequency < 100)
				{
					frequency = 100;
					m_dataAccess.SetValue(m_owner.Name, Frequency, new AttributeValue(frequency));
					ObjectModelLog.Trace.TraceInformation(Strings.InvalidFrequency);
				}

				lock (m_sync)
				{
					m_frequency = frequency;
				}
			}

			#region Поля

			private readonly TagDescriptorDigitalNoise m_owner;
			private readonly ITaggedObjectDataAccess m_dataAccess;
			private readonly IEmulatorManager m_manager;
			/// <summary>
			/// Holds the 100 ms minimum until ReadFrequency loads the attribute.
			/// </summary>
			private int m_frequency = 100;
			/// <summary>
			/// Time of the last emitted sample. Because it starts at construction time, the first
			/// tick fills only the gap since the runtime was created.
			/// </summary>
			private DateTime m_lastTime = DateTime.UtcNow;
			private readonly object m_sync = new object();
			private readonly Random m_rand = new Random();

			#endregion Поля

			#endregion Закрытые и защищенные члены
		}

		#endregion Внутренние классы

		#region Константы

		private const int Version = 1;
		private const string Value = "Value";
		private const string Frequency = "Frequency";
		private const string HiHi = "HiHi";
		private const string LoLo = "LoLo";

		private const string LibFolderName = @"{EBAF502C-E29C-481a-AE29-4C5FB2DE0D2F}";

		#endregion Константы

		#region Поля

		/// <summary>
		/// Set on Starting and disposed on Stopping.
		/// </summary>
		private Runtime m_runtime;

		#endregion Поля
	}
}
