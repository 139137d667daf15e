/*
 * Exercises the two list types that scripts pass to the web-service runtime.
 * WebRuntimeNamedOperations is keyed by a string operation name and WebRuntimeParameters by
 * parameter name. The tests build lists with Add, Insert, a dictionary constructor and Remove,
 * then read back order, lookup, the direction filters and the value and return-value dictionaries.
 * They also pin the argument checks: only string or Guid ids, no empty or null name, no duplicate
 * name, and an insert position from zero up to the current count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Xunit;

namespace Ralvatix.Tests.WebServicesInterfaces
{
    // The operation and parameter lists that scripts hand to WebServiceRuntimeHelper.
    public class WebRuntimeListsTests
    {
        [Fact]
        public void ScriptBuildsOperationsAndParametersAndReadsTheirValues()
        {
            // The list keeps the order of the Add and Insert calls, and the later assertion on the
            // ids relies on that.
            WebRuntimeNamedOperations operations = new WebRuntimeNamedOperations();
            // Parameters given as a dictionary become InOut parameters, as the Direction check on
            // "tag" below shows.
            RtOperation<string> read = operations.Add("ReadValue", new Dictionary<string, object> { { "tag", "Pump1.Speed" } });
            operations.Add("Reset");
            WebRuntimeParameters writeParameters = new WebRuntimeParameters();
            writeParameters.Add("tag", ParamDirection.In, "Pump1.Speed");
            writeParameters.Add("value", 42);
            // Inserting at 0 puts the Out parameter "status" ahead of "tag" and "value", which is
            // why it leads the Out filter below.
            writeParameters.Insert(0, "status", ParamDirection.Out, null);
            // Index 1 places the operation between ReadValue and Reset, giving the order
            // ReadValue, WriteValue, Reset.
            RtOperation<string> write = operations.Insert(1, "WriteValue", writeParameters);

            Assert.Equal(new[] { "ReadValue", "WriteValue", "Reset" }, operations.Cast<RtOperation<string>>().Select(o => o.Id));
            Assert.Same(write, operations["WriteValue"]);
            // Lookup is case-sensitive and yields null for an unknown name instead of throwing.
            Assert.Null(operations["readvalue"]);
            Assert.Equal(ParamDirection.InOut, read.Parameters["tag"].Direction);
            // "value" was added without a direction and shows up in both In and Out, so it is
            // InOut. The filters keep list order and drop what does not match, so the Out-only
            // "status" is missing here.
            Assert.Equal(new[] { "tag", "value" }, writeParameters.In.Select(p => p.Name));
            Assert.Equal(new[] { "status", "value" }, writeParameters.Out.Select(p => p.Name));
            // A parameter with a null value still gets its key in the dictionary.
            Assert.Equal(new Dictionary<string, object> { { "status", null }, { "tag", "Pump1.Speed" }, { "value", 42 } },
                writeParameters.ValuesToDictionary());

            read.ReturnValue = 17.5;
            write.ReturnValue = true;
            operations.Remove("Reset");
            // Only operations still in the list appear, each keyed by its id with its ReturnValue;
            // Reset was removed just before.
            Assert.Equal(new Dictionary<string, object> { { "ReadValue", 17.5 }, { "WriteValue", true } }, operations.ReturnValuesToDictionary);
            // The result holder is no parameter of its own.
            Assert.Equal(3, write.Parameters.Count);

            writeParameters.Remove("status");
            Assert.Equal(new[] { "tag", "value" }, writeParameters.Select(p => p.Name));
            operations.Clear();
            Assert.Equal(0, operations.Count);
        }

        [Fact]
        public void OnlyStringAndGuidIdsAreAccepted()
        {
            // The id type is checked when the list is constructed, not on the first Add, and the
            // message names the rejected type.
            ArgumentException wrongType = Assert.Throws<ArgumentException>(() => new WebRuntimeOperations<int>());
            Assert.Contains("System.Int32", wrongType.Message);
            Assert.Equal("type", wrongType.ParamName);

            WebRuntimeOperations<Guid> byId = new WebRuntimeOperations<Guid>();
            Guid id = Guid.NewGuid();
            byId.Add(id);
            Assert.Equal(id, byId[id].Id);
            // An empty Guid and an empty name are both refused with ArgumentException, while a
            // null name gives ArgumentNullException.
            Assert.Throws<ArgumentException>(() => byId.Add(Guid.Empty));
            Assert.Throws<ArgumentException>(() => new WebRuntimeNamedOperations().Add(""));
            // The cast picks the string overload of Add.
            Assert.Throws<ArgumentNullException>(() => new WebRuntimeNamedOperations().Add((string)null));
        }

        [Fact]
        public void PositionsAndDuplicateNamesAreChecked()
        {
            WebRuntimeNamedOperations operations = new WebRuntimeNamedOperations();
            operations.Insert(0, "First", null);
            // With one item the valid positions are 0 and 1, so 2 lies past the end and -1 below
            // the start.
            Assert.Throws<ArgumentException>(() => operations.Insert(2, "Third", null));
            Assert.Throws<ArgumentException>(() => operations.Insert(-1, "Zero", null));
            // The refused inserts leave the list unchanged.
            Assert.Equal(new[] { "First" }, operations.Cast<RtOperation<string>>().Select(o => o.Id));

            WebRuntimeParameters parameters = new WebRuntimeParameters(new Dictionary<string, object> { { "a", 1 } });
            Assert.Throws<ArgumentException>(() => parameters.Add("a", 2));
            // The constructor gave one parameter, so position 2 is out of range here just as it is
            // for operations.
            Assert.Throws<ArgumentException>(() => parameters.Insert(2, "b", ParamDirection.In, null));
            Assert.Throws<ArgumentException>(() => parameters.Add(""));
            // Names are told apart by case.
            parameters.Add("A", 2);
            Assert.Equal(new Dictionary<string, object> { { "a", 1 }, { "A", 2 } }, parameters.ValuesToDictionary());
        }

        [Fact]
        public void DictionariesBecomeInOutParametersOfOperationsInTheirOrder()
        {
            WebRuntimeNamedOperations operations = new WebRuntimeNamedOperations(new Dictionary<string, IDictionary<string, object>>
            {
                { "Open", new Dictionary<string, object> { { "name", "Boiler" } } },
                { "Close", new Dictionary<string, object>() },
            });
            Assert.Equal(new[] { "Open", "Close" }, operations.Cast<RtOperation<string>>().Select(o => o.Id));
            RtParam name = operations["Open"].Parameters["name"];
            Assert.Equal(ParamDirection.InOut, name.Direction);
            Assert.Equal("Boiler", name.Value);
            // One InOut parameter counts once in the In filter and once in the Out filter.
            Assert.Single(operations["Open"].Parameters.In);
            Assert.Single(operations["Open"].Parameters.Out);
            // An empty dictionary gives an operation with no parameters.
            Assert.Equal(0, operations["Close"].Parameters.Count);
        }

        /// <summary>
        /// The test passes only if the call returns without an exception.
        /// </summary>
        [Fact]
        public void ExecuteOperationsWithoutAListReturnsBeforeAnyLookup()
        {
            // No helper is registered and no manager is given: a null list must not reach either.
            WebServiceRuntimeHelper.ExecuteOperations(null, null, "NoService", "NoEndpoint", null);
        }
    }
}
