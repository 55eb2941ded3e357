// A flag as 1 or 0, the form it is stored and sent in.
public static class BoolExtensions
{
	public static int ToBit(this bool value) {
		return value ? 1 : 0;
	}

	public static string ToBitString(this bool value) {
		return value ? "1" : "0";
	}
}
