/// <summary>
/// Receives the outcome of a rewarded video or a purchase. info is "video" or "iap".
/// </summary>
public interface ISuccessOrFailHandler
{
	void SuccessOrFailCallback(bool success, string info);
}
