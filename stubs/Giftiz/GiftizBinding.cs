// Stand-in for the Giftiz SDK's Unity class GiftizBinding: the state the rewards button should show and the
// report of a button click. There is no rewards service here: the button shows plain (Naked) and a click is
// printed.
using UnityEngine;

public static class GiftizBinding {
	public enum GiftizButtonState { Invisible, Badge, Naked, Warning }

	public static GiftizButtonState giftizButtonState = GiftizButtonState.Naked;

	public static void buttonClicked() {
		Debug.Log("Giftiz button clicked");
	}
}
