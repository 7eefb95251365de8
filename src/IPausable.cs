/// <summary>
/// A part of the game that PauseManager stops and starts again with the pause menu.
/// </summary>
public interface IPausable
{
	void OnPause();
	void OnResume();
}
