/// <summary>
/// Receives notice when something enters or leaves a TriggerAreaInLevel.
/// </summary>
public interface ITriggerAreaInLevelReceiver { 
    void TriggerAreaEnter(TriggerAreaInLevel triggerAreaInLevel);
    void TriggerAreaExit(TriggerAreaInLevel triggerAreaInLevel);
}
