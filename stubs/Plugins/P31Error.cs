// Library stand-in: Prime31's error type (Prime31.P31Error); the game's scripts read only its message.
namespace Prime31
{
	public class P31Error
	{
		public string message { get; set; }
	}
}
