/*
 * Emulates a triangle-wave tag. Its tag type holds Value, Amplitude, Offset, Frequency, HiHi and
 * LoLo, and is registered in the project library. While the project runs, a nested Runtime writes
 * Value as a triangle wave scaled by Amplitude and shifted by Offset. OnDesignModeChanging creates
 * the Runtime on Starting and disposes it on Stopping. Each emulator timer tick back-fills one
 * time-stamped sample per elapsed Frequency milliseconds, stepping a degree counter once per
 * sample. The period, last sample time and degree counter are shared with the Frequency change
 * callback under one lock.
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
	[Resources.LDisplayName("TagDescriptorTriangleName")]
	public class TagDescriptorTriangle : TagDescriptor
	{
		#region Конструкторы и финализаторы

		/// <summary>
		/// The tag type is built from projectItem before the base constructor runs;
		/// CreateTagDescriptorType checks that projectItem is not null.
		/// </summary>
		public TagDescriptorTriangle(IProjectItem projectItem, string name)
			: base(name, CreateTagDescriptorType(projectItem))
		{
		}

		protected TagDescriptorTriangle(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		/// <summary>
		/// The base reads its own data first; the trailing version must then match Version.
		/// </summary>
		private TagDescriptorTriangle(ICustomDeserializer deserializer) : base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
		}

		public static object Load(ICustomDeserializer deserializer)
		{
			return new TagDescriptorTriangle(deserializer);
		}

		#endregion Конструкторы и финализаторы

		#region Методы

		/// <summary>
		/// Each Starting builds a fresh Runtime with the degree counter at 0; Stopping detaches it
		/// from the timer and from Frequency notifications.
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
		/// Registers the tag type again in the new project item's library and points
		/// TagDescriptorTypeLocator at the registered type's owner node by absolute path.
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
		/// Version follows the base data, matching the read order in the deserializing constructor.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
		}

		#endregion Методы

		#region Закрытые и защищенные члены

		/// <summary>
		/// Defaults are Value 0.0, Amplitude 1.0, Offset 0.0, Frequency 250, HiHi 0.9 and LoLo
		/// -0.9. The returned type is the library's result for tdt.
		/// </summary>
		private static TagDescriptorType CreateTagDescriptorType(IProjectItem projectItem)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");
			var tdt = new TagDescriptorType();
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(Value, Strings.Value, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.0), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(Amplitude, Strings.Amplitude, AttributeValue.TypeCode.Double, 512, new AttributeValue(1.0), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(Offset, Strings.Offset, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.0), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(Frequency, Strings.Frequency, AttributeValue.TypeCode.Int32, 512, new AttributeValue(250), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(HiHi, Strings.HiHi, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.9), false));
			tdt.AttributeDescriptors.Add(new AttributeDescriptor(LoLo, Strings.LoLo, AttributeValue.TypeCode.Double, 512, new AttributeValue(-0.9), false));

			return projectItem.EnsureTagDescriptorTypeExistsInLib(tdt, LibFolderName, true);
		}

		#endregion Закрытые и защищенные члены

		#region Внутренние классы

		private class Runtime : IDisposable, IAttributeChangedCallback
		{
			#region Конструкторы и финализаторы

			public Runtime(TagDescriptorTriangle owner)
			{
				m_owner = owner;
				// Without an ITaggedObjectTreeNode owner that has data access, a warning is logged
				// and the runtime writes nothing.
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
					// Frequency edits reach OnAttributeChanged through this subscription.
					m_dataAccess.Advise(m_owner.Name, Frequency, this);
				}

				ReadFrequency();

				// The emulator manager must be available as a service; its TimerTick drives
				// sampling.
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
			/// Removes both subscriptions made in the constructor; the timer one is removed even
			/// without data access.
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
			/// Frequency is a period in milliseconds. At 250 ms, a tick arriving 800 ms after the
			/// last sample emits samples stamped 550, 300 and 50 ms ago, and the 50 ms remainder
			/// carries over to the next tick.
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
				// If the clock went backwards, the timeline restarts just over one period before
				// now, which yields one sample.
				if (now < lastTime)
				{
					lastTime = now - TimeSpan.FromMilliseconds(frequency + 1);
				}

				if ((now - lastTime).TotalMilliseconds > frequency)
				{
					// Amplitude and Offset are read once per tick outside the lock, so a change
					// applies from the next tick's samples.
					double amplidue = m_dataAccess.GetValue(m_owner.Name, Amplitude).AsDouble;
					double offset = m_dataAccess.GetValue(m_owner.Name, Offset).AsDouble;

					var list = new List<AttributeValue>(10);
					lock (m_sync)
					{
						while ((now - lastTime).TotalMilliseconds > frequency)
						{
							// With x = π·m_degree/180, |Round(x − 0.25) − (x − 0.25)| is the
							// distance to the nearest integer, from 0 to 0.5. The bracket
							// therefore runs between 1 and −1 and repeats every 1 unit of x, about
							// 57.3 samples. At degree 0 the distance is 0.25, so the value equals
							// Offset. It peaks near degree 14 (x ≈ 0.25) and bottoms near degree
							// 43 (x ≈ 0.75). The bracket is computed in single precision before
							// scaling.
							double val = (1f - 4f * (float)Math.Abs(Math.Round(Math.PI * m_degree / 180 - 0.25) - (Math.PI * m_degree / 180 - 0.25))) * amplidue + offset;
							var value = new AttributeValue(val);
							DateTime valueTime = lastTime.AddMilliseconds(frequency);
							if (valueTime < now)
							{
								value.LastChangingTime = valueTime.Ticks;
								list.Add(value);
								lastTime = lastTime.AddMilliseconds(frequency);
							}
							// The counter runs 0 through 360 inclusive before resetting. The
							// bracket is about 0.87 at degree 360 and 0 at degree 0, so the wave
							// changes abruptly at the reset.
							++m_degree;
							if (m_degree > 360)
							{
								m_degree = 0;
							}
						}
						m_lastTime = lastTime;
					}

					// Samples are written outside the lock, oldest first, each with its own time
					// stamp.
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
				// for example, 50 becomes 100.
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

			private readonly TagDescriptorTriangle m_owner;
			private readonly ITaggedObjectDataAccess m_dataAccess;
			private readonly IEmulatorManager m_manager;
			/// <summary>
			/// Degree counter that persists across ticks and is guarded by m_sync.
			/// </summary>
			private int m_degree;
			/// <summary>
			/// Zero until ReadFrequency loads it. Without data access it stays zero, but then the
			/// tick handler returns early.
			/// </summary>
			private int m_frequency;
			/// <summary>
			/// Time of the last emitted sample; the first tick fills only the gap since
			/// construction.
			/// </summary>
			private DateTime m_lastTime = DateTime.UtcNow;
			private readonly object m_sync = new object();

			#endregion Поля

			#endregion Закрытые и защищенные члены
		}

		#endregion Внутренние классы

		#region Константы

		private const int Version = 1;
		private const string Value = "Value";
		private const string Amplitude = "Amplitude";
		private const string Offset = "Offset";
		private const string Frequency = "Frequency";
		private const string HiHi = "HiHi";
		private const string LoLo = "LoLo";

		private const string LibFolderName = @"{865AE1AA-3F42-460d-9AB1-A64C092D9B81}";

		#endregion Константы

		#region Поля

		/// <summary>
		/// Set on Starting and disposed on Stopping.
		/// </summary>
		private Runtime m_runtime;

		#endregion Поля
	}
}
