/// <summary>
/// Forwards a release to GiftizBinding after the base handling, and each frame mirrors
/// GiftizBinding's button state: hidden when Invisible, otherwise shown and playing the matching
/// PackedSprite animation, Badge, Naked or Warning.
/// </summary>
public class GiftizButton : HudElement {
	
	public override void MouseReleased()
	{
		base.MouseReleased();
		GiftizBinding.buttonClicked();
	}
	void Update() {
		switch(GiftizBinding.giftizButtonState)
		{
		case GiftizBinding.GiftizButtonState.Invisible:
			renderer.enabled = false;
			break;
		case GiftizBinding.GiftizButtonState.Badge:
			renderer.enabled = true;
			(sprite as PackedSprite).PlayAnim("Badge");
			break;
		case GiftizBinding.GiftizButtonState.Naked:
			renderer.enabled = true;
			(sprite as PackedSprite).PlayAnim("Naked");
			break;
		case GiftizBinding.GiftizButtonState.Warning:
			renderer.enabled = true;
			(sprite as PackedSprite).PlayAnim("Warning");
			break;
		}
	}

}
