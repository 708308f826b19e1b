/*
 * Thrown with a message that ends in the rejected label name.
 */
namespace Caldelin.Types
{

using System;

public class BadLabelNameException : Exception
{
	public BadLabelNameException(string name) : base("Bad label name: " + name) {}
}
}
