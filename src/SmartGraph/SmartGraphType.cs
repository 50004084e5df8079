/*
 * Names graph drawing styles, each given its own single-bit value.
 */
namespace CustomControls.SmartGraph {
	public enum SmartGraphType {
		Bar = 1,
		Dot = 2,
		Line = 4
	}
}
