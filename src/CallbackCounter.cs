/// <summary>
/// Callback counter that triggers a callback when a particular count has been achieved
/// </summary>
public class CallbackCounter {

	#region Fields

	private int trigger;
	private int counter;
	/// <summary>
	/// When cyclic, the counter drops back to zero on reaching trigger, so with trigger 3
	/// OnTriggered fires on calls 3, 6, 9; otherwise it fires once and later calls count past
	/// trigger.
	/// </summary>
	private bool cyclic;

	public Call OnChanged;
	public Event OnTriggered;

	#endregion

	public delegate void Call(int count);
	public delegate void Event();

	public CallbackCounter(int trigger = 1, bool cyclic = false) {
		this.trigger = trigger;
		this.counter = 0;
		this.cyclic = cyclic;
	}

	/// <summary>
	/// calls for change in the counter
	/// </summary>
	public void Callback() {
		counter++;
		if (OnChanged != null) {
			OnChanged(counter);
		}
		if (counter == trigger) {
			if (OnTriggered != null) {
				OnTriggered();
			}
			if (cyclic) {
				counter = 0;
			}
		}
	}

	/// <summary>
	/// sets the counter with a value
	/// </summary>
	public void Set(int counter = 0, int trigger = 1, bool cyclic = false) {
		// Set reports the new value through OnChanged but never fires OnTriggered, even when
		// counter already equals trigger.
		this.trigger = trigger;
		this.counter = counter;
		this.cyclic = cyclic;
		if (OnChanged != null) {
			OnChanged(counter);
		}
	}

}
