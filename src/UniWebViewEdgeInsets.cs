using System;

/// <summary>
/// This is struct describes inset offset values on every edges of a space.
/// </summary>
/// this is a simple data class, hence use public field instead of property
[Serializable()]
public class UniWebViewEdgeInsets {
	/// <summary>
	/// Top edge offset.
	/// </summary>
	public int top;

	/// <summary>
	/// Left edge offset.
	/// </summary>
	public int left;

	/// <summary>
	/// Bottom edge offset.
	/// </summary>
	public int bottom;

	/// <summary>
	/// Right edge offset.
	/// </summary>
	public int right;

	/// <summary>
	/// Init a new instance of UniWebViewEdgeInsets structure.
	/// </summary>
	/// <param name="aTop">Top inset value.</param>
	/// <param name="aLeft">Left inset value.</param>
	/// <param name="aBottom">Bottom inset value.</param>
	/// <param name="aRight">Right inset value.</param>
	/// The init method is not required. You can totally init every value to an object by hand.
	/// Use this method is just a convenient way. (things like this may looks strange in Javascript, but I personally like it.)
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	/// <summary>
	/// Get hash code of the edge insets struct.
	/// </summary>
	/// <returns>Hash code of the struct.</returns>
	public override int GetHashCode() {
		// The hash sums the four edges, so (1,2,3,4) and (4,3,2,1) collide. It stays consistent
		// with Equals, because equal insets always have equal sums.
		return (top + left + bottom + right).GetHashCode();
	}

	/// <summary>
	/// Checks whether the input object is equilvalent to the caller.
	/// </summary>
	/// <param name="obj">The input object to be tested with.</param>
	/// <returns>True if the input object is an edge insets struct which has same inset values for every edge.</returns>
	public override bool Equals(object obj) {
		// Comparing exact types means a subclass instance never equals a base instance, even with
		// identical values.
		if (obj == null || GetType() != obj.GetType()) return false; 
		UniWebViewEdgeInsets insets = ((UniWebViewEdgeInsets)obj);
		return top==insets.top && left==insets.left && bottom==insets.bottom && right==insets.right;
	}

	/// <summary>
	/// UniWebViewEdgeInsets instances equality operator overload.
	/// </summary>
	/// <param name="inset1">Instance 1</param>
	/// <param name="inset2">Instance 2</param>
	/// <returns>True if inset1 equals inset2.</returns>
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		// The operators compare the four values, not references.
		return object.Equals(inset1, inset2);
	}

	/// <summary>
	/// UniWebViewEdgeInsets instances non equality operator overload.
	/// </summary>
	/// <param name="inset1">Instance 1</param>
	/// <param name="inset2">Instance 2</param>
	/// <returns>True if inset1 does not equal inset2.</returns>
	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		// This is the exact negation of ==.
		return !object.Equals(inset1, inset2);
	}
}
