/// <summary>
/// The player's rider: an Oldster whose position on the lap is published as GameManager.playerT,
/// which the enemies and HomeGUI measure their gaps from.
/// </summary>
public class PlayerScript : Oldster {

	protected override void FixedUpdate() {
		base.FixedUpdate();
		gm.playerT = t;
	}
}
