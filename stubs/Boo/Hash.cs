// Stand-in for Boo.Lang.Hash: the Boo runtime's untyped dictionary, a plain Hashtable.
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable
	{
		public Hash() { }
	}
}
