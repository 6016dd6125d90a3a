/// <summary>
/// Told by a target whether the ball hit it.
/// </summary>
public interface ITargetHitResultReceiver
{
    void SetBallHitResult(bool result);
}
