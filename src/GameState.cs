/*
 * The battle's own state in GameControl: waiting for the initial load, playing, or over.
 */
public enum GameState
{
    None,
    Playing,
    Over,
}
