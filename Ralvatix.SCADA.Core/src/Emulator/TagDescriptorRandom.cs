/*
 * Defines a tag whose Value attribute is filled with pseudo-random numbers between its MinValue
 * and MaxValue attributes. The descriptor builds its attribute set with defaults, registers it in
 * the library folder named by LibFolderName, and persists only a version number on top of the base
 * data. While the project runs, a nested Runtime listens to the emulator manager's TimerTick and
 * to changes of the Frequency attribute. On each tick it produces one sample for every Frequency
 * milliseconds elapsed since the last sample, and writes the samples with back-dated timestamps
 * through the tag's data access. The Runtime is created on Starting and disposed on Stopping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Emulator
{
    /// <summary>
    /// Дескриптор случайного тега.
    /// </summary>
    [Serializable]
    [LDisplayName(nameof(Strings.TagDescriptorRandomName))]
    public class TagDescriptorRandom : TagDescriptor
    {
        /// <summary>
        /// Written after the base data in Serialize and checked in the deserializing constructor,
        /// so both must change together.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Attribute keys shared by the type definition and the data access calls: Value receives
        /// the samples, MinValue and MaxValue bound them, and Frequency is used as the sample
        /// interval in milliseconds.
        /// </summary>
        private const string Value = "Value";

        private const string MaxValue = "MaxValue";

        private const string MinValue = "MinValue";

        private const string Delta = "Delta";

        private const string Frequency = "Frequency";

        private const string Hi = "Hi";

        private const string HiHi = "HiHi";

        private const string Lo = "Lo";

        private const string LoLo = "LoLo";

        /// <summary>
        /// Replaced on every Starting transition; it holds the timer and attribute subscriptions
        /// for the running project.
        /// </summary>
        private Runtime m_runtime;

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="projectItem">Элемент проекта.</param>
        /// <param name="name">Имя объекта.</param>
        public TagDescriptorRandom(IProjectItem projectItem, string name) : base(name, CreateTagDescriptorType(projectItem))
        {
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="info">Данные, необходимые для сериализации объекта.</param>
        /// <param name="context">Контекст сериализации.</param>
        protected TagDescriptorRandom(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, nameof(info));
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        private TagDescriptorRandom(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The version is read right after the base data, mirroring the write order in
            // Serialize; CheckVersion compares it against Version.
            var version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
        }

        /// <summary>
        /// Загружает экземпляр класса из десериализатора.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        /// <returns>Загруженный объект.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new TagDescriptorRandom(deserializer);
        }
        #region Методы

        /// <summary>
        /// Обрабатывает изменение <see cref="P:ProjectItem"/> объекта проекта.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            // Runs only while attached to a project item: the type is looked up or added in the
            // library folder, and TagDescriptorTypeLocator is pointed at the tree node that owns
            // the library entry.
            if (ProjectItem != null)
            {
                var descriptor = ProjectItem.EnsureTagDescriptorTypeExistsInLib(
                    TagDescriptorType,
                    LibFolderName,
                    true);

                TagDescriptorTypeLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)descriptor.Owner);
            }
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);

            if (state == ProjectItemState.Starting)
            {
                // A new Runtime on each start sets m_lastTime to the current time, so generation
                // begins fresh instead of catching up on the stopped period.
                m_runtime = new Runtime(this);
            }
            if (state == ProjectItemState.Stopping && m_runtime != null)
            {
                m_runtime.Dispose();
            }
        }

        /// <summary>
        /// Сохраняет объект с помощью сериализатора.
        /// </summary>
        /// <param name="serializer">Объект сериализации.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        /// <summary>
        /// Создает дескриптор типа тега.
        /// </summary>
        /// <param name="projectItem">Элемент проекта.</param>
        /// <returns>Созданный дескриптор.</returns>
        /// <remarks>Должен использоваться в конструкторе.</remarks>
        private static TagDescriptorType CreateTagDescriptorType(IProjectItem projectItem)
        {
            // Defaults: Value 0, range 0 to 1, interval 250, Lo 0.3, LoLo 0.2, Hi 0.8, HiHi 0.9.
            // The descriptor uses whatever type EnsureTagDescriptorTypeExistsInLib returns for the
            // library folder.
            Constraints.CheckNotNull(projectItem, nameof(projectItem));

            var type = new TagDescriptorType();

            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Value, Strings.Value, AttributeValue.TypeCode.Double, 512, new AttributeValue(0d), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(MinValue, Strings.MinValue, AttributeValue.TypeCode.Double, 512, new AttributeValue(0d), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(MaxValue, Strings.MaxValue, AttributeValue.TypeCode.Double, 512, new AttributeValue(1d), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Frequency, Strings.Frequency, AttributeValue.TypeCode.Int32, 512, new AttributeValue(250), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Hi, Strings.Hi, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.8), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(HiHi, Strings.HiHi, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.9), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Lo, Strings.Lo, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.3), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(LoLo, Strings.LoLo, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.2), false));

            return projectItem.EnsureTagDescriptorTypeExistsInLib(type, LibFolderName, true);
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Вложенные типы

        private class Runtime : IDisposable, IAttributeChangedCallback
        {
            #region Поля

            private readonly TagDescriptorRandom m_owner;

            private readonly ITaggedObjectDataAccess m_dataAccess;

            private readonly IEmulatorManager m_manager;

            /// <summary>
            /// Starts at the 100 floor that ReadFrequency enforces, and is overwritten in the
            /// constructor when data access is available.
            /// </summary>
            private int m_frequency = 100;

            /// <summary>
            /// Slot time of the last generated sample. Each tick advances it in whole Frequency
            /// steps, so leftover time carries over to the next tick.
            /// </summary>
            private DateTime m_lastTime = DateTime.UtcNow;

            /// <summary>
            /// Guards m_frequency and m_lastTime, which both the attribute callback and the timer
            /// tick read or write.
            /// </summary>
            private readonly object m_sync = new object();

            /// <summary>
            /// Used only to draw seeds for the per-sample generators in OnTimerTick.
            /// </summary>
            private readonly Random m_rand = new Random();

            #endregion

            public Runtime(TagDescriptorRandom owner)
            {
                m_owner = owner;

                // Data access is taken from the owner's owner when that is a tagged tree node.
                // Otherwise it stays null, a warning is logged, and every later tick returns at
                // once.
                var treeNode = m_owner.Owner.Owner as ITaggedObjectTreeNode;
                if (treeNode != null)
                {
                    m_dataAccess = treeNode.DataAccess;
                }
                if (m_dataAccess == null)
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                        "Не найден интерфейс обмена данными у \"{0}\"".Format(((INamed)m_owner.Owner).FullName));
                }

                if (m_dataAccess != null)
                {
                    // The Frequency subscription lets OnAttributeChanged pick up a new interval
                    // while the project runs.
                    m_dataAccess.Advise(m_owner.Name, Frequency, this);
                }

                ReadFrequency();

                // The lookup must return a manager, because the result is cast and subscribed to
                // without a null check.
                m_manager = (IEmulatorManager)m_owner.GetService(typeof(IEmulatorManager));
                m_manager.TimerTick += OnTimerTick;
            }

            #region Методы

            public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
            {
                // Changes to other tags or attributes are ignored.
                if (tag.Equals(m_owner.Name) && attribute.Equals(Frequency))
                {
                    ReadFrequency();
                }
            }

            public void Dispose()
            {
                if (m_dataAccess != null)
                {
                    m_dataAccess.Unadvise(m_owner.Name, Frequency, this);
                }

                // After this, no more ticks reach this runtime.
                m_manager.TimerTick -= OnTimerTick;
            }

            private void OnTimerTick(object sender, EventArgs eventArgs)
            {
                if (m_dataAccess == null)
                {
                    return;
                }

                // The shared values are snapshotted under the lock and then used as local copies.
                int frequency;
                DateTime lastTime;
                lock (m_sync)
                {
                    frequency = m_frequency;
                    lastTime = m_lastTime;
                }

                var now = DateTime.UtcNow;
                // If the clock went backwards, the code acts as if one interval plus 1 ms has
                // passed, so exactly one sample stamped now minus 1 ms is produced and generation
                // continues from there.
                if (now < lastTime)
                {
                    lastTime = now - TimeSpan.FromMilliseconds(frequency + 1);
                }

                // Example: with Frequency 250 and 600 ms elapsed, two samples stamped last+250 and
                // last+500 are produced, m_lastTime moves forward by 500, and the remaining 100 ms
                // wait for a later tick.
                if ((now - lastTime).TotalMilliseconds > frequency)
                {
                    // The bounds are read once per tick and outside the lock, so every sample from
                    // one tick uses the same range.
                    var min = m_dataAccess.GetValue(m_owner.Name, MinValue).AsDouble;
                    var max = m_dataAccess.GetValue(m_owner.Name, MaxValue).AsDouble;

                    var valueCollection = new List<AttributeValue>(10);
                    lock (m_sync)
                    {
                        while ((now - lastTime).TotalMilliseconds > frequency)
                        {
                            // Each sample uses a new Random seeded with m_rand.Next(100), which is
                            // a seed from 0 to 99.
                            var rand = new Random(m_rand.Next(100));
                            // Next(1, 99) yields 1 to 98, so the value lies between 1% and 98% of
                            // the way from min to max; for example min 10, max 20 and a draw of 42
                            // give 14.2.
                            var value = min + (rand.Next(1, 99) / 100d * (max - min));
                            var attrValue = new AttributeValue(value);

                            var attrTime = lastTime.AddMilliseconds(frequency);
                            if (attrTime < now)
                            {
                                // The sample is stamped with its slot time rather than the tick
                                // time, so consecutive samples are exactly Frequency apart
                                // whatever the tick jitter.
                                attrValue.LastChangingTime = attrTime.Ticks;
                                valueCollection.Add(attrValue);
                                lastTime = lastTime.AddMilliseconds(frequency);
                            }
                        }

                        // Progress is stored before the lock is released, so the next tick starts
                        // after the last slot that was filled.
                        m_lastTime = lastTime;
                    }

                    // Values are written oldest first, and outside the lock, so SetValue never
                    // runs while m_sync is held.
                    foreach (var attrValue in valueCollection)
                    {
                        m_dataAccess.SetValue(m_owner.Name, Value, attrValue);
                    }
                }
            }

            private void ReadFrequency()
            {
                if (m_dataAccess == null)
                {
                    return;
                }

                // Values below 100 are raised to 100, written back to the attribute and traced;
                // for example 50 becomes 100. If the write-back raises OnAttributeChanged, the
                // second read sees 100 and does not write again.
                var frequency = m_dataAccess.GetValue(m_owner.Name, Frequency).AsInt32;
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

            #endregion
        }

        #endregion

        #region Константы

        /// <summary>
        /// Путь к библиотеке объекта.
        /// </summary>
        private const string LibFolderName = "{9355613A-2076-434c-A6D4-3467EA56EE3F}";

        #endregion
    }
}
