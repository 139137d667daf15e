/*
 * Defines a tag whose Value attribute follows a repeating sawtooth wave, scaled by the Amplitude
 * attribute and shifted by the Offset attribute. The descriptor builds its attribute set with
 * defaults, registers it in the library folder named by LibFolderName, and serializes only a
 * version number after the base data. During a run, a nested Runtime subscribes to the emulator
 * manager's TimerTick and to Frequency changes. For every Frequency milliseconds elapsed it
 * computes one point from a phase counter that advances per sample, and writes the points with
 * back-dated timestamps through the tag's data access. The Runtime is built on Starting and
 * disposed on Stopping.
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
    /// Дескриптор пилообразного тега.
    /// </summary>
    [Serializable]
    [LDisplayName(nameof(Strings.TagDescriptorSawtoothName))]
    public class TagDescriptorSawtooth : TagDescriptor
    {
        /// <summary>
        /// Written after the base data in Serialize and verified in the deserializing constructor,
        /// so both sides must stay in step.
        /// </summary>
        private const int Version = 1;

        private const string Value = "Value";

        /// <summary>
        /// Amplitude scales the wave and Offset shifts it. Both are read from the data access on
        /// every tick that produces samples, so edits made during a run take effect right away.
        /// </summary>
        private const string Amplitude = "Amplitude";

        private const string Offset = "Offset";

        private const string Frequency = "Frequency";

        private const string Hi = "Hi";

        private const string HiHi = "HiHi";

        private const string Lo = "Lo";

        private const string LoLo = "LoLo";

        /// <summary>
        /// A new instance is made per Starting transition and holds the subscriptions for that run.
        /// </summary>
        private Runtime m_runtime;

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="projectItem">Элемент проекта.</param>
        /// <param name="name">Имя объекта.</param>
        public TagDescriptorSawtooth(IProjectItem projectItem, string name) : base(name, CreateTagDescriptorType(projectItem))
        {
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="info">Данные, необходимые для сериализации объекта.</param>
        /// <param name="context">Контекст сериализации.</param>
        protected TagDescriptorSawtooth(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, nameof(info));
        }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        private TagDescriptorSawtooth(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The version follows the base data, matching the order in Serialize; CheckVersion
            // compares it with Version.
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
            return new TagDescriptorSawtooth(deserializer);
        }

        #region Методы

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);

            if (state == ProjectItemState.Starting)
            {
                // A new Runtime resets the phase to 0 and the slot time to now, so each run starts
                // its wave from the offset.
                m_runtime = new Runtime(this);
            }
            if (state == ProjectItemState.Stopping && m_runtime != null)
            {
                m_runtime.Dispose();
            }
        }

        /// <summary>
        /// Обрабатывает изменение <see cref="P:ProjectItem"/> объекта проекта.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            // Only when attached to a project item: the type is looked up or added in the library
            // folder, and TagDescriptorTypeLocator is set to the node that owns that entry.
            if (ProjectItem != null)
            {
                var descriptor = ProjectItem.EnsureTagDescriptorTypeExistsInLib(
                    TagDescriptorType,
                    LibFolderName,
                    true);

                TagDescriptorTypeLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)descriptor.Owner);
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
            // Defaults: Value 0, Amplitude 1, Offset 0, interval 250, and thresholds set
            // symmetrically around zero (Hi 0.8, HiHi 0.9, Lo −0.8, LoLo −0.9) to match a wave
            // that swings between about −A and +A.
            Constraints.CheckNotNull(projectItem, nameof(projectItem));

            var type = new TagDescriptorType();

            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Value, Strings.Value, AttributeValue.TypeCode.Double, 512, new AttributeValue(0d), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Amplitude, Strings.Amplitude, AttributeValue.TypeCode.Double, 512, new AttributeValue(1d), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Offset, Strings.Offset, AttributeValue.TypeCode.Double, 512, new AttributeValue(0d), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Frequency, Strings.Frequency, AttributeValue.TypeCode.Int32, 512, new AttributeValue(250), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Hi, Strings.Hi, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.8), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(HiHi, Strings.HiHi, AttributeValue.TypeCode.Double, 512, new AttributeValue(0.9), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(Lo, Strings.Lo, AttributeValue.TypeCode.Double, 512, new AttributeValue(-0.8), false));
            type.AttributeDescriptors.Add(
                new AttributeDescriptor(LoLo, Strings.LoLo, AttributeValue.TypeCode.Double, 512, new AttributeValue(-0.9), false));

            return projectItem.EnsureTagDescriptorTypeExistsInLib(type, LibFolderName, true);
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Вложенные типы

        private class Runtime : IDisposable, IAttributeChangedCallback
        {
            #region Поля

            private readonly TagDescriptorSawtooth m_owner;

            private readonly ITaggedObjectDataAccess m_dataAccess;

            private readonly IEmulatorManager m_manager;

            /// <summary>
            /// Phase of the wave in degrees, advanced by one per generated sample and wrapped on
            /// reaching 360.
            /// </summary>
            private int m_degree;

            /// <summary>
            /// Stays 0 only when there is no data access, and in that case ticks return before
            /// using it; otherwise ReadFrequency sets it to at least 100 in the constructor.
            /// </summary>
            private int m_frequency;

            /// <summary>
            /// Slot time of the last sample; it advances in whole Frequency steps, so leftover time
            /// carries over to the next tick.
            /// </summary>
            private DateTime m_lastTime = DateTime.UtcNow;

            /// <summary>
            /// Guards the interval, the slot time and m_degree, which the attribute callback and
            /// the tick handler share.
            /// </summary>
            private readonly object m_sync = new object();

            #endregion

            public Runtime(TagDescriptorSawtooth owner)
            {
                m_owner = owner;

                // Data access comes from the owner's owner when that is a tagged tree node.
                // Without it a warning is logged and ticks do nothing.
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
                    // Watching Frequency lets OnAttributeChanged re-read the interval during a
                    // run.
                    m_dataAccess.Advise(m_owner.Name, Frequency, this);
                }

                ReadFrequency();

                // The lookup must return a manager, because the cast result is subscribed to
                // without a null check.
                m_manager = (IEmulatorManager)m_owner.GetService(typeof(IEmulatorManager));
                m_manager.TimerTick += OnTimerTick;
            }

            #region Методы

            public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
            {
                // Only a change to this tag's Frequency attribute triggers a re-read.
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

                // After this, the manager's ticks no longer reach this runtime.
                m_manager.TimerTick -= OnTimerTick;
            }

            private void OnTimerTick(object sender, EventArgs e)
            {
                if (m_dataAccess == null)
                {
                    return;
                }

                // The interval and slot time are copied under the lock so the checks below work on
                // stable values.
                int frequency;
                DateTime lastTime;
                lock (m_sync)
                {
                    frequency = m_frequency;
                    lastTime = m_lastTime;
                }

                var now = DateTime.UtcNow;
                // A clock step backwards is treated as one interval plus 1 ms, which yields a
                // single sample stamped now minus 1 ms.
                if (now < lastTime)
                {
                    lastTime = now - TimeSpan.FromMilliseconds(frequency + 1);
                }

                // Example: with Frequency 250 and 600 ms since the last slot, two samples are
                // produced at last+250 and last+500, the phase advances by 2, and 100 ms carry
                // over.
                if ((now - lastTime).TotalMilliseconds > frequency)
                {
                    // Read once per tick outside the lock, so every point in a batch uses the same
                    // scale and shift.
                    var amplitude = m_dataAccess.GetValue(m_owner.Name, Amplitude).AsDouble;
                    var offset = m_dataAccess.GetValue(m_owner.Name, Offset).AsDouble;

                    var valueCollection = new List<AttributeValue>(10);
                    lock (m_sync)
                    {
                        while ((now - lastTime).TotalMilliseconds > frequency)
                        {
                            /*
                             * Основная формула
                             * y = 2A/pi * arctg(tan((pi * x - b)/2 * a)) + c
                             * a - коэффициент периодичности
                             * b - фазовый сдвиг
                             * A - амплитуда
                             * c - смещение
                             */
                            var a = 1;
                            // atan(tan(x)) equals x below π/2 and x − π above it. So degrees 0 to
                            // 180 rise from c to about c + A (at 180 tan is huge and the result is
                            // ≈ A), degree 181 drops to c − A·179/180, and the wave climbs back to
                            // c − A/180 at 359.
                            var b = 0;
                            // With a = 1, b = 0 the inner angle is degree*pi/360; e.g. degree 90,
                            // A = 1, c = 0 gives 2/pi * pi/4 = 0.5. The peak scales linearly with
                            // A.
                            var value = 2d * amplitude / Math.PI *
                                Math.Atan(Math.Tan((Math.PI * m_degree / 180 - b) / 2 * a)) + offset;
                            var attrValue = new AttributeValue(value);

                            var attrTime = lastTime.AddMilliseconds(frequency);
                            if (attrTime < now)
                            {
                                // The sample is stamped with its slot time, so points are exactly
                                // Frequency apart regardless of tick timing.
                                attrValue.LastChangingTime = attrTime.Ticks;
                                valueCollection.Add(attrValue);
                                lastTime = lastTime.AddMilliseconds(frequency);
                            }

                            // The phase advances once per loop pass, and 360 samples form one
                            // tooth; at Frequency 250 a full cycle takes 90 s.
                            m_degree++;
                            if (m_degree >= 360)
                            {
                                m_degree = 0;
                            }
                        }

                        // Storing the slot time while still holding the lock keeps it consistent
                        // with the phase updated in the loop.
                        m_lastTime = lastTime;
                    }

                    // Values are written oldest first and outside the lock, so SetValue runs
                    // without m_sync held.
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

                // Intervals below 100 are raised to 100, written back and traced; for example 40
                // becomes 100. If that write-back raises OnAttributeChanged, the re-read sees 100
                // and stops there.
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
        private const string LibFolderName = "{28F0972A-8F29-43b9-ADF5-9CF0A75412CC}";

        #endregion
    }
}
