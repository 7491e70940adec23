/*
 * The lifecycle every battle manager goes through, called by ManagerContext, and the managers' slots
 * in it; the slot order is the order in which they are set up and initialized.
 */
namespace Lockstep
{
    public interface LockstepComponent
    {
        void Setup();
        void Initialize();
        void LateInitialize();
        void Deactivate();
    }

    public enum Managers
    {
        LockstepManager,
        PhysicsManager,
        FrameManager,
        GridManager,
        Partition,
        BehaviourHelperManager,
        AgentManager,
        HudManager,
        ProjectileManager,
        MagicFieldManager,
        CoreTimerManager,
        CommandManager,
        ItemManager,
        DamageTextManager,
    }
}
