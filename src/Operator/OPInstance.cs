/*
 * Evaluates comparison and modifier operators on two boxed integers by unboxing both operands and
 * switching on the operator.
 */
namespace Operator {
	internal static class OPInstance {
		public static bool Compare(Comparison _comparison, object _a, object _b) {
			// The unboxing cast needs a boxed int, and other boxed types throw
			// InvalidCastException.
			int A = (int)_a;
			int B = (int)_b;

			switch (_comparison) {
				case Comparison.Equal: return A == B;
				case Comparison.NotEqual: return A != B;
				case Comparison.MoreThan: return A > B;
				case Comparison.LessThan: return A < B;

				default: return false;
			}
		}

		public static object Calculate(Modifier _operator, object _a, object _b) {
			int A = (int)_a;
			int B = (int)_b;

			switch (_operator) {
				case Modifier.Addition: return A + B;
				case Modifier.Subtraction: return A - B;
				case Modifier.Multiplication: return A * B;
				// Set ignores A, so Calculate(Set, 3, 7) yields 7.
				case Modifier.Set: return B;

				default: return A;
			}
		}
	}
}
