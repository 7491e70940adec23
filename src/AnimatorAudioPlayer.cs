/*
 * The sound player of a hero model, handed its hero id and agent when the agent is created.
 */
using Lockstep;

public class AnimatorAudioPlayer : BaseAudioPlayer
{
    public void Initial(string prefix, LSAgent owner) { }
}
