using System;

namespace Ralvatix.Tools {
	/// <summary>
	/// Represents the kind of a name pattern.
	/// </summary>
	public enum PatternMode {
		/// <summary>
		/// Specifies a dos path search pattern.
		/// </summary>
		Mask,
		/// <summary>
		/// Specifies a regular expression pattern.
		/// </summary>
		Regex,
    /// <summary>
    /// Comma separated strings collection.
    /// </summary>
    StringsCollection
	}

    /// <summary>
    /// Provides limit status constants.
    /// </summary>
    [Flags]
    public enum OPCQualityLimit : short
    {
        /// <summary>
        /// Good to use.
        /// </summary>
        Ok = 0x00000000,

        /// <summary>
        /// Low limit.
        /// </summary>
        Low = 0x00000001,

        /// <summary>
        /// Hight limit.
        /// </summary>
        High = 0x00000002,

        /// <summary>
        /// Item is a constant value.
        /// </summary>
        Const = 0x00000003,
    }

    /// <summary>
    /// Provides quality constants.
    /// </summary>
    [Flags]
    public enum QualityMasks : short
    {
        /// <summary>
        /// Quality mask. 
        /// </summary>
        Quality = 0xC0,

        /// <summary>
        /// Status mask. 
        /// </summary>
        Status = 0xFC,

        /// <summary>
        /// Limit mask. 
        /// </summary>
        Limit = 0x03

    }

    /// <summary>
    /// Provides detailed quality constants.
    /// </summary>
    [Flags]
    public enum QualityDetailed : short
    {
        /// <summary>
        /// None of the substatus is true and no limit bit is set.
        /// </summary>
        Bad = 0x00,

        /// <summary>
        /// There is some server specific problem with the configuration.
        /// </summary>
        ConfigError = 0x04,

        /// <summary>
        /// Not connected.
        /// </summary>
        NotConnected = 0x08,

        /// <summary>
        /// Device failure.
        /// </summary>
        DeviceFailure = 0x0C,

        /// <summary>
        /// Sensor failure.
        /// </summary>
        SensorFailure = 0x10,

        /// <summary>
        /// Last known value.
        /// </summary>
        LastKnown = 0x14,

        /// <summary>
        /// No communication.
        /// </summary>
        CommFailure = 0x18,

        /// <summary>
        /// Out of service by the server.
        /// </summary>
        OutOfService = 0x1C,

        /// <summary>
        /// Uncertain quality.
        /// </summary>
        Uncertain = 0x40,

        /// <summary>
        /// Last usable value.
        /// </summary>
        LastUsable = 0x44,

        /// <summary>
        /// Sensor is not accurate.
        /// </summary>
        SensorCal = 0x50,

        /// <summary>
        /// The value returned is outside of the valid range.
        /// </summary>
        EguExceeded = 0x54,

        /// <summary>
        /// The value returned is derived from multiple sources and has less than the required number of Good sources. 
        /// </summary>
        SubNormal = 0x58,

        /// <summary>
        /// Good quality.
        /// </summary>
        Good = 0xC0,

        /// <summary>
        /// Good with override.
        /// </summary>
        LocalOverride = 0xD8,
    }
}
