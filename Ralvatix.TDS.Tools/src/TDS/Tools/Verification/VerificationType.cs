/*
 * Enumerations for verification and validation algorithms, each member tagged through LDisplayName
 * with a key string. AlgorithmType covers both groups, while ValidationAlgorithmType holds only
 * the validation members, under the same numbers.
 */
using Ralvatix.TDS.Tools.Resources;

namespace Ralvatix.TDS.Tools.Verification
{
    /// <summary>
    /// Тип группы алгоритмов
    /// </summary>
    public enum AlgorithmGroup
    {
        [LDisplayName("VerificationGroup")]
        Verification,
        [LDisplayName("ValidationGroup")]
        Validation
    }

    /// <summary>
    /// Тип алгоритма
    /// </summary>
    public enum AlgorithmType
    {
        /// <summary>
        /// Members are numbered implicitly from 0, so LastGoodValue through Manual get 5 to 8.
        /// </summary>
        [LDisplayName("AlgoUnknown")]
        Unknown,
        [LDisplayName("VerificationAlgoMinMax")]
        MinMax,
        [LDisplayName("VerificationAlgoChangeRate")]
        ChangeRate,
        [LDisplayName("VerificationAlgoDependence")]
        Dependence,
        [LDisplayName("VerificationAlgoIntegral")]
        Integral,
        [LDisplayName("ValidationAlgoLastGoodValue")]
        LastGoodValue,
        [LDisplayName("ValidationAlgoAverageByInterval")]
        AverageByInterval,
        [LDisplayName("ValidationAlgoUserValue")]
        UserValue,
        [LDisplayName("ValidationAlgoManual")]
        Manual
    }

    /// <summary>
    /// Тип алгоритма валидации
    /// </summary>
    public enum ValidationAlgorithmType
    {
        /// <summary>
        /// Numbers match AlgorithmType, e.g. (AlgorithmType)(int)ValidationAlgorithmType.Manual
        /// gives AlgorithmType.Manual, both 8.
        /// </summary>
        [LDisplayName("AlgoUnknown")]
        Unknown = 0,
        [LDisplayName("ValidationAlgoLastGoodValue")]
        LastGoodValue = 5,
        [LDisplayName("ValidationAlgoAverageByInterval")]
        AverageByInterval = 6,
        [LDisplayName("ValidationAlgoUserValue")]
        UserValue = 7,
        [LDisplayName("ValidationAlgoManual")]
        Manual = 8
    }

    /// <summary>
    /// NotValid is 0 and therefore the value of an unset field.
    /// </summary>
    public enum VerificationState
    {
        NotValid,
        Valid,
        Unhandled
    }
}
