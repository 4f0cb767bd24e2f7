/*
 * Arithmetic kinds applied by OPInstance.Calculate, where Set returns the second operand.
 */
namespace Operator {
	public enum Modifier {
		Addition,
		Subtraction,
		Multiplication,
		Set,
	}
}
