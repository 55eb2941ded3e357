namespace EventExtensions
{
	// Raises an event; an event with no listeners is null, and firing it does nothing.
	public static class EventExtensions
	{
		public static void Fire(this EventDelegate ev) {
			if (ev != null) {
				ev();
			}
		}

		public static void Fire<T>(this EventDelegate<T> ev, T param) {
			if (ev != null) {
				ev(param);
			}
		}

		public static void Fire<T, U>(this EventDelegate<T, U> ev, T param1, U param2) {
			if (ev != null) {
				ev(param1, param2);
			}
		}
	}
}
