/// <summary>
/// The default value zero is Ratio43, while RatioUnset is the last member, at four.
/// </summary>
public enum ScreenRatio
{
	Ratio43,
	Ratio32,
	Ratio1610,
	Ratio169,
	RatioUnset
}
