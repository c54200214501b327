using System;
using System.Collections;

namespace URLRewriter.Config
{
	/// <summary>
	/// The rules of the RewriterConfig section, in the order they are written.
	/// </summary>
	[Serializable()]
	public class RewriterRuleCollection : CollectionBase
	{
		public virtual void Add(RewriterRule r)
		{
			this.InnerList.Add(r);
		}

		public RewriterRule this[int index]
		{
			get { return (RewriterRule) this.InnerList[index]; }
			set { this.InnerList[index] = value; }
		}
	}
}
