/*
 * Comparison kinds that OPInstance.Compare evaluates on two integer operands.
 */
namespace Operator {
	public enum Comparison {
		Equal,
		NotEqual,
		MoreThan,
		LessThan,
	}
}
