using System;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Defines constant values used in the generation of code.
    /// </summary>
    public static class WebSvcConsts
    {
        /// <summary>
        /// Represents an empty string value.
        /// </summary>
        public const String EmptyString = @"";

        /// <summary>
        /// Represents a default endpoint address value for services; should not be used in actual production code.
        /// </summary>
        public const String EndpointAddress = @"http://localhost/rootservice/service";
    }
}
