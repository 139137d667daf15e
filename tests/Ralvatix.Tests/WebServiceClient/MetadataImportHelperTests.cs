/*
 * Generates client code from the WSDL of the calculator contract and checks that the async option
 * adds Begin/End methods. Generate exports a basic HTTP endpoint of ICalculator with WsdlExporter
 * and imports its contracts back with WsdlImporter. Each contract goes to the generator that
 * MetadataImportHelper builds from the fixed options, and the compile unit is then written as C#.
 * The test compares the output with async off and with async on.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using Microsoft.CSharp;
using Ralvatix.Clients.WebServiceClient.Metadata;
using Xunit;

namespace Ralvatix.Tests.WebServiceClient
{
    public class MetadataImportHelperTests
    {
        // The options that 037's WebServiceImportOptions hands in.
        private sealed class Options : IImportOptions
        {
            /// <summary>
            /// Returns a new C# provider on each read; Generate reads it only once, to write the
            /// unit.
            /// </summary>
            public CodeDomProvider CodeProvider { get { return new CSharpCodeProvider(); } }
            /// <summary>
            /// The only settable option, and the only input that differs between the two calls.
            /// </summary>
            public bool IsAsyncMethods { get; set; }
            public bool IsInternalTypes { get { return false; } }
            public bool IsTypedMessages { get { return false; } }
            public bool IsSerializableAttribute { get { return false; } }
            public WebMetadataSerializerMode Serializer { get { return WebMetadataSerializerMode.DataContractOnly; } }
            public bool IsImportXmlTypes { get { return false; } }
            public bool IsEnableDataBinding { get { return false; } }
            public IList<Type> ReferencedTypes { get { return new List<Type>(); } }
            public IList<Type> ReferencedCollectionTypes { get { return new List<Type>(); } }
            public IDictionary<string, string> NamespaceMappings { get { return new Dictionary<string, string>(); } }
            public WebMetadataFrameworkVersion TargetClientVersion { get { return WebMetadataFrameworkVersion.V30; } }
            public bool IsUseSerializerForFaults { get { return false; } }
            public bool IsWrapped { get { return false; } }
            /// <summary>
            /// Extension, surrogate and validator are all null, so the generator is built without
            /// them.
            /// </summary>
            public IWsdlImportExtension WsdlExtension { get { return null; } }
            public IDataContractSurrogate DataSurrogate { get { return null; } }
            public IImportValidator Validator { get { return null; } }
        }

        private static string Generate(bool async)
        {
            // The service's WSDL with its schemas, as the stand-in serves it.
            var exporter = new WsdlExporter();
            // The address is only written into the exported metadata; no connection is made to it.
            exporter.ExportEndpoint(new ServiceEndpoint(ContractDescription.GetContract(typeof(ICalculator)),
                new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1/calc")));
            var options = new Options { IsAsyncMethods = async };
            var unit = new CodeCompileUnit();
            // GetGeneratedMetadata returns the WSDL and schema documents from the export above.
            var importer = new WsdlImporter(exporter.GetGeneratedMetadata());
            // ConfigureSerializerExtensions is not called: Mono lacks FaultImportOptions, which it names.
            ServiceContractGenerator generator = MetadataImportHelper.CreateServiceContractGenerator(options, unit);
            // Every imported contract is generated into the same compile unit, so the written code
            // covers all of them.
            foreach (ContractDescription contract in importer.ImportAllContracts())
            {
                generator.GenerateServiceContractType(contract);
            }
            var writer = new StringWriter();
            options.CodeProvider.GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
            return writer.ToString();
        }

        [Fact]
        public void Import_GeneratesClientClass_AndBeginEndWhenAsync()
        {
            string code = Generate(false);
            // The generated client class must be present, and BeginAdd must appear only when async
            // methods are asked for.
            Assert.Contains("CalculatorClient", code);
            Assert.DoesNotContain("BeginAdd", code);
            Assert.Contains("BeginAdd", Generate(true));
        }
    }
}
