/*
 * Names the logical operators And, Or and Not as enum values.
 */
namespace Operator {
	public enum Logical {
		And,
		Or,
		Not,
	}
}
