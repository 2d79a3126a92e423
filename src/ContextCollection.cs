/*
 * Holds CommandContext objects and finds them by document path, upper-casing both sides so that
 * paths differing only in letter case match. Dispose disposes every non-null context it holds and
 * then drops the list.
 */
using System;
using System.Collections.Generic;

namespace BraveLix
{
	class ContextCollection : IDisposable
	{
		private List<CommandContext> Collection;

		public ContextCollection()
		{
			Collection = new List<CommandContext>();
		}

        public void Add(CommandContext context)
        {
            Collection.Add(context);
        }

        public bool Contains(string path)
		{
			string upath = path.ToUpper();

			foreach(CommandContext context in Collection)
			{
				if (context.DocumentPath.ToUpper() == upath)
					return true;
			}

			return false;
		}
		
		#region IDisposable members

		public void Dispose()
		{
			if (Collection != null)
			{
				foreach (CommandContext context in Collection)
				{
					if (context != null)
						context.Dispose();
				}

				Collection = null;
			}

			GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Returns the first context whose path matches, or null when none does. Contains uses the
		/// same comparison.
		/// </summary>
		public CommandContext Find(string path)
		{
			string upath = path.ToUpper();

			foreach (CommandContext context in Collection)
			{
				if (context.DocumentPath.ToUpper() == upath)
					return context;
			}

			return null;
		}
	}
}
