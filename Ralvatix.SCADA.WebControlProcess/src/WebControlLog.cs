/*
 * Lazily creates a single shared TraceSource named WebControlServer with all levels enabled, using
 * double-checked locking so concurrent first callers get the same instance.
 */
using System.Diagnostics;
using Ralvatix.Tools.Logging;
namespace Ralvatix.SCADA.WebControl.Process
{
   public static class WebControlLog
   {
      /// <summary>
      /// Volatile so a thread that skips the lock sees a fully published instance.
      /// </summary>
      private static volatile TraceSource s_trace;
      private static readonly object s_sync = new object();
      
      public static TraceSource Trace 
      { 
         get 
         { 
            EnsureCreated();
            return s_trace; 
         } 
      }
	
	   internal static void EnsureCreated()
      {
         if(s_trace == null)
         {
            lock(s_sync)
            {
               // Checked again under the lock because another thread may have created it while
               // this one waited.
               if(s_trace == null)
               {
                  System.Diagnostics.Trace.AutoFlush = true;
                   s_trace = Ralvatix.Tools.Logging.Log.CreateTrace("WebControlServer", SourceLevels.All);
               }
            }
         }
      } 
   }
}
