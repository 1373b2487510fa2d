/// <summary>
/// Holds one feed entry's key, user id, message and sender name; Clone returns a new item holding
/// the same four strings.
/// </summary>
public class NewsFeedItem
{
    public string key;
    public string userID;
    public string message;
    public string name;

    public NewsFeedItem(string _key,string _userID,string _message,string _name)
    {
        key = _key;
        userID = _userID;
        message = _message;
        name = _name;
    }

    public NewsFeedItem Clone()
    {
        return new NewsFeedItem(key, userID, message, name);
    }
}
