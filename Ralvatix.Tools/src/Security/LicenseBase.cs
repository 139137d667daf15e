using System;
using System.Globalization;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// An abstract class that implements a basic license model
    /// </summary>
    public abstract class LicenseBase
    {
		/// <summary>
		/// Gets the name of the licensed component.
		/// </summary>
		/// <value>The name of the component.</value>
		public abstract string ComponentName { get; }

		/// <summary>
		/// Gets the component description.
		/// </summary>
		/// <value>The component description.</value>
		public abstract string Description { get; }

        /// <summary>
        /// Gets a value indicating whether this license is public.
        /// </summary>
        /// <value><c>true</c> if this license is public; otherwise, <c>false</c>.</value>
        /// <remarks>Only public component licenses are displayed on the about dialog. Check if your license is public in this
        /// this member.</remarks>
        public abstract bool IsPublic { get; }

		/// <summary>
		/// Gets the maximum count in demo.
		/// </summary>
		/// <value>The maximum in demo.</value>
		public abstract string MaximumInDemo { get; }

        /// <summary>
        /// Gets a timerange license attribute that can be used to check if demo or real license. 
        /// </summary>
        /// <value>License attribute, can be Yes / No / Timerange for example.</value>
        /// <remarks>This can be overridden by derived classes.</remarks>
		public virtual string LicenseInformation
		{
			get
			{
				// Trial installs always use the demo limit; registered installs replace it with
				// the value stored under the component name.
				string attribute = MaximumInDemo;
				if (ApplicationHost.Instance.RegistrationInformation.IsTrial == false)
				{
                    attribute = ApplicationHost.Instance.RegistrationInformation.Value(ComponentName);
				}

				// A missing or empty attribute is reported as no license rather than passed on as
				// an empty string.
				if (String.IsNullOrEmpty(attribute))
				{
					return Strings.No;
				}

				// If reading attribute f.ex. "Mail" produced 0 as output we should convert 0 to "No" since we will not allow
				// a license regardless which attribute is used ("Yes", "Ticks" or "Mail")
				int check;
				// Non-numeric attributes such as "Yes" pass through unchanged; only a numeric zero
				// is turned into "No".
				if (Int32.TryParse(attribute, out check))
				{
					if (check == 0)
					{
						return Strings.No;
					}
				}

				return attribute;
			}
		}

        /// <summary>
        /// Gets the count of components that use this license.
        /// </summary>
        /// <returns>Returns the number of components using the license.</returns>
		protected virtual int Count()
		{
			// With no override the current use is zero, so only checkedCount counts against the
			// limit.
			return 0;
		}

        /// <summary>
        /// Gets the params of the license.
        /// </summary>
        /// <returns>Returns string with license params.</returns>
		public virtual string GetLicensedParamsInfo()
		{
			return string.Empty;
		}
        /// <summary>
        /// Checks if current component use exceeds licensed use.
        /// </summary>
        /// <exception cref="LicenseException">Throws license exception if license is exceeded. </exception>
		protected virtual void Check()
		{
			// Checks current use alone, without adding any further planned uses.
			Check(0);
		}

        /// <summary>
        /// Checks if current component use exceeds licensed use.
        /// </summary>
        /// <exception cref="LicenseException">Throws license exception if license is exceeded.</exception>
		protected internal void CheckLicense()
		{
			try
			{
				Check();
			}
			catch(Exception ex)
			{
				// Every failure, including one already thrown as a LicenseException, is rewrapped
				// with the general warning text and keeps the cause as the inner exception.
				throw new LicenseException(String.Format(Strings.LicenseAgreementWarning, String.Empty), ex);
			}
		}

        /// <summary>
        /// Utility method that is used by derived componets to compose
        /// a license string.
        /// </summary>
        /// <param name="keyValue">The license value.</param>
        /// <param name="count">The current coun of component use.</param>
        /// <returns>A string representing a license exception message.</returns>
        protected virtual string ConstructLicenseExceptionMessage(int keyValue, int count)
		{
            string lower = Description;

            // Guards against an empty description, where indexing the first character would throw.
            if (lower.Length > 0)
            {
                // Lowercases only the first character so the description reads naturally
                // mid-sentence, e.g. "Export pages" becomes "export pages".
                lower = char.ToLower(lower[0], CultureInfo.CurrentUICulture) + lower.Substring(1);
            }
            
            return StringUtilities.Format(Strings.MaximumAllowedFeatures, lower, keyValue, count);
		}

        /// <summary>
        /// Checks the current use plus the given count against the registered number of allowed uses of the component.
        /// </summary>
        /// <param name="checkedCount">The checked count.</param>
        /// <exception cref="LicenseException">Throws license exception if license is exceeded.</exception>
		public virtual void Check(int checkedCount)
		{
			int count = Count();

			if(ApplicationHost.Instance.RegistrationInformation.IsTrial)
			{
				int maxDemo;
				// If MaximumInDemo does not parse, maxDemo stays 0, so any use above zero is
				// refused in trial.
				Int32.TryParse(MaximumInDemo, out maxDemo);

				// The limit is inclusive: with a maximum of 3, a current count of 2 and
				// checkedCount 1 pass, while checkedCount 2 throws.
				if(count + checkedCount > maxDemo)
				{
					throw new LicenseException(ConstructLicenseExceptionMessage(maxDemo, count + checkedCount));
				}

				return;
			}

			int keyValue;

			try
			{
				// A missing or non-numeric registered value makes Convert throw, and it is
				// reported below as a limit of 0.
				keyValue = Convert.ToInt32(ApplicationHost.Instance.RegistrationInformation.Value(ComponentName));
			}
			catch (Exception ex)
			{
				throw new LicenseException(ConstructLicenseExceptionMessage(0, 0), ex);
			}
			
			// Registered installs compare against the stored key value in the same inclusive way
			// as the trial branch.
			if(count + checkedCount > keyValue)
			{
				throw new LicenseException(ConstructLicenseExceptionMessage(keyValue, count + checkedCount));
			}
		}
    }
}
