/// <summary>
/// Holds one task's definition, progress value and gem reward, and formats them as "type : value"
/// text, with ToString adding the reward.
/// </summary>
public class Pop_Task {
    public Pop_TaskDef taskDef;
    public int value;
    public int numGemsRewarded;

    public string GetDisplayText() {
        return this.taskDef.type.ToString() + " : " + this.value;
    }

    public override string ToString() {
        return this.taskDef.type.ToString() + " : " + this.value + "  -> " + this.numGemsRewarded;
    }
}
