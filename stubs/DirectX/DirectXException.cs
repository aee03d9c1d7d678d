// Stand-in for Managed DirectX: the base of the exceptions that its devices throw.
using System;

namespace Microsoft.DirectX
{
	public class DirectXException : Exception
	{
	}
}
