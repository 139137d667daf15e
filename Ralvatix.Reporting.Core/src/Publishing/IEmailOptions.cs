namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// SMTP settings of the host, asked for as a service by the report manager.
	/// </summary>
	public interface IEmailOptions
	{
		string SmtpServerName { get; }
		int SmtpServerPort { get; }
		string SmtpLogin { get; }
		string SmtpPassword { get; }
		string SmtpDomain { get; }
		bool SmtpUseSSL { get; }
	}
}
