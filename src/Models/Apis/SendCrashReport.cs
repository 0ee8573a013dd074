
/*
 * Describes the crash report request to /reports/crash. The text constructor passes its input
 * through Format, which returns it unchanged, and stores it as the posted data. The parameterless
 * constructor leaves data null.
 */
namespace President.Models.Apis
{
    [President.Networking.EntryPoint("/reports/crash")]
	public class SendCrashReport : President.Networking.Api<UpdateModel> {
		[President.Networking.PostParam("data")]
		protected string m_data;

		public SendCrashReport() {}

		public SendCrashReport(string data)
		{
            m_data = Format(data);
		}

		public string data
		{
			get { return this.m_data; }
		}

        string Format(string data)
        {
            return data;
        }
	}

}
