using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // "Verify" walks the objects, runs the rules registered for their type and lists each trouble found,
    // grouped per object. Needs a display (Xvfb): the walk pumps window messages.
    [Collection("Ralvatix.Tools.Host")]
    public class VerificationTests
    {
        private sealed class Tank : IVisitable
        {
            public readonly Guid Id = Guid.NewGuid();
            public string Name;
            public double Level;
            public List<Tank> Children = new List<Tank>();
            /// <summary>
            /// Children are passed only when the visitor asks for them; otherwise an empty array
            /// ends the walk at this tank.
            /// </summary>
            public void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor) => visitor.Visit(this, visitor.IsGoChild() ? Children.Cast<object>().ToArray() : new object[0]);
        }

        private sealed class LevelRule : Rule
        {
            protected override void Check(object target, TroubleGroup group)
            {
                var tank = (Tank)target;
                // Only negative levels are troubles; Plant at 0 and T1 at 3 pass.
                if (tank.Level < 0)
                    group.Troubles.Add(new Trouble(tank.Name, "level below zero"));
            }
        }

        private sealed class TankGroup : TroubleGroup
        {
            private readonly string m_name;
            public TankGroup(Guid id, string name) : base(id) { m_name = name; }
            public override string Name => m_name;
        }

        private sealed class TankSupport : IVerificationSupportProvider
        {
            /// <summary>
            /// The group Id is the tank's Id, which is what TroubleGroups is indexed by below.
            /// </summary>
            public Guid GetGroupId(object target) => ((Tank)target).Id;
            public TroubleGroup CreateGroup(object target) => new TankGroup(((Tank)target).Id, ((Tank)target).Name);
            public string GetFullName(object target) => ((Tank)target).Name;
        }

        /// <summary>
        /// One object serves as both script verifier and packer, with nothing to compile or
        /// compress.
        /// </summary>
        private sealed class NoScripts : IScriptVerifyManager, ICompressionManager
        {
            public IEnumerable<KeyValuePair<Guid, PropertyDescriptor>> Properties => new KeyValuePair<Guid, PropertyDescriptor>[0];
            public void RemoveScriptModules() { }
            public bool CompileScriptModules() => true;
            public bool DoScriptsCompilation => false;
            public void AddObjects(object[] targets) { }
            public bool Compress() => true;
            public void Reset() { }
            public int Count => 0;
            public bool DoStorageCompression => false;
        }

        [Fact]
        public void VerifyRunsTheRegisteredRulesAndListsEachTroublePerObject()
        {
            VerificationManager.RegisterRule(typeof(Tank), new LevelRule());
            VerificationManager.RegisterVerificationSupport(typeof(Tank), new TankSupport());
            VerificationManager manager = VerificationManager.Instance;
            var helper = new NoScripts();
            manager.ScriptsVerificator = helper;
            manager.ProjectItemsPacker = helper;

            var good = new Tank { Name = "T1", Level = 3 };
            var bad = new Tank { Name = "T2", Level = -1 };
            var alsoBad = new Tank { Name = "T3", Level = -2 };
            var plant = new Tank { Name = "Plant", Level = 0, Children = { good, bad, alsoBad } };

            // Saved to be put back in finally.
            bool ui = HostConfiguration.Instance.IsUIEnabled;
            HostConfiguration.Instance.IsUIEnabled = false;
            try
            {
                manager.Verify(plant);
                // T2 (-1) and T3 (-2) get groups, Plant and T1 none; names are sorted since group
                // order is not relied on.
                Assert.Equal(new[] { "T2", "T3" }, manager.TroubleGroups.Select(group => group.Name).OrderBy(name => name));
                Trouble trouble = Assert.Single(manager.TroubleGroups[bad.Id].Troubles);
                Assert.Equal("level below zero", trouble.Description);

                // Mended, verified again: T2's group is gone, T3's stays.
                bad.Level = 1;
                manager.Verify(plant);
                // The indexer gives null for an Id that has no group.
                Assert.Null(manager.TroubleGroups[bad.Id]);
                Assert.Single(manager.TroubleGroups[alsoBad.Id].Troubles);

                // Re-verified alone (the group's refresh): its old trouble gives way to the new one.
                manager.ReVerify(alsoBad);
                // Still one trouble, so ReVerify replaced the old one rather than adding to it.
                Assert.Single(manager.TroubleGroups[alsoBad.Id].Troubles);
            }
            finally
            {
                HostConfiguration.Instance.IsUIEnabled = ui;
                // The manager is shared, so its groups are cleared for later tests.
                manager.TroubleGroups.Clear();
            }
        }
    }
}
