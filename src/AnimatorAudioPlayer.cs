/*
 * The sound player of a hero model, bound to its hero id and agent when the agent is created.
 */
using Lockstep;

public class AnimatorAudioPlayer : BaseAudioPlayer
{
    string strPrefix;
    LSAgent agent;

    public void Initial(string prefix, LSAgent owner)
    {
        strPrefix = prefix;
        agent = owner;
    }
}
