using System;

public static  class ArrayHelper  {
	public static bool AreEqual(object[] A, object[] B)
	{
		// Elements are compared by their ToString text, so 1 and "1" count as equal, and a null
		// element throws.
		if (A.Length != B.Length) return false;
		
		for (int ctr = 0; ctr < A.Length; ctr++)
		{
			if (A[ctr].ToString() != B[ctr].ToString()) return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Works on single-dimensional arrays only. Shrinking drops trailing elements; growing pads
	/// with default values (zero bytes for byte[]).
	/// </summary>
	public static Array ReDimPreserve(Array inputArray, int newSize)
	{
		//Assuming right dimension is consistent
		//Assume that single dimensional array
		
		//Create a new array with the dimensions for the new elements
		Array newSizeArray = (Array)Activator.CreateInstance(inputArray.GetType(), newSize);
		
		//For each element currently on the main array, add it to the new Array which will be returned
		Array.Copy(inputArray, newSizeArray, Math.Min(inputArray.Length, newSizeArray.Length));
		
		return newSizeArray;
	}
	
	/// <summary>
	/// Shifts later elements left in place, so the input array is changed, then returns a new copy
	/// one element shorter.
	/// </summary>
	public static Array RemoveElement(Array inputArray, int elementIndex)
	{
		
		for (int x = elementIndex; x < inputArray.GetUpperBound(0); x++)
		{
			inputArray.SetValue(inputArray.GetValue(x + 1), x);
		}
		return ReDimPreserve(inputArray, inputArray.GetUpperBound(0));
	}
}
