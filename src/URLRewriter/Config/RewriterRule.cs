using System;

namespace URLRewriter.Config
{
	/// <summary>
	/// One rule: a request whose path matches the regular expression LookFor is sent to SendTo.
	/// </summary>
	[Serializable()]
	public class RewriterRule
	{
		private string lookFor, sendTo;

		public string LookFor
		{
			get { return this.lookFor; }
			set { this.lookFor = value; }
		}

		public string SendTo
		{
			get { return this.sendTo; }
			set { this.sendTo = value; }
		}
	}
}
