/*
 * Enumerates sixteen algorithm suite choices whose names match the static suites of WCF's
 * SecurityAlgorithmSuite. Each member carries an LDisplayName key built as BAlgorithmSuite_
 * followed by the member name.
 */
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Security
{
  /// <summary>
  /// No member has an explicit value, so Basic128 is 0 and TripleDesSha256Rsa15 is 15.
  /// default(SecurityAlgorithmSuiteWrapper) therefore yields Basic128, and inserting or reordering
  /// members shifts the number of every member after that point.
  /// </summary>
  public enum SecurityAlgorithmSuiteWrapper
  {
    [LDisplayName("BAlgorithmSuite_Basic128")]
    Basic128,
    
    [LDisplayName("BAlgorithmSuite_Basic128Rsa15")]
    Basic128Rsa15,
    
    [LDisplayName("BAlgorithmSuite_Basic128Sha256")]
    Basic128Sha256,
    
    [LDisplayName("BAlgorithmSuite_Basic128Sha256Rsa15")]
    Basic128Sha256Rsa15,
    
    [LDisplayName("BAlgorithmSuite_Basic192")]
    Basic192,
    
    [LDisplayName("BAlgorithmSuite_Basic192Rsa15")]
    Basic192Rsa15,
    
    [LDisplayName("BAlgorithmSuite_Basic192Sha256")]
    Basic192Sha256,
    
    [LDisplayName("BAlgorithmSuite_Basic192Sha256Rsa15")]
    Basic192Sha256Rsa15,
    
    [LDisplayName("BAlgorithmSuite_Basic256")]
    Basic256,
    
    [LDisplayName("BAlgorithmSuite_Basic256Rsa15")]
    Basic256Rsa15,
    
    [LDisplayName("BAlgorithmSuite_Basic256Sha256")]
    Basic256Sha256,
    
    [LDisplayName("BAlgorithmSuite_Basic256Sha256Rsa15")]
    Basic256Sha256Rsa15,
    
    [LDisplayName("BAlgorithmSuite_TripleDes")]
    TripleDes,
    
    [LDisplayName("BAlgorithmSuite_TripleDesRsa15")]
    TripleDesRsa15,
    
    [LDisplayName("BAlgorithmSuite_TripleDesSha256")]
    TripleDesSha256,
    
    [LDisplayName("BAlgorithmSuite_TripleDesSha256Rsa15")]
    TripleDesSha256Rsa15
  }
}
