// A screen or popup that closes (or steps back) when the device's back key is pressed while it is
// the latest one registered with HardwareBackHandler.
public interface IHardwareBackable
{
	void HardwareBackAction();
}
