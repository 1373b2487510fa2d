/*
 * Shows news feed messages from GameVars.bingo.feedQueue one at a time, using a three-state loop
 * driven by Update: wait for an unread item, show it for displayTime seconds, then blank the text
 * for pauseTime seconds. currentNewsfeedItem is the read position in the queue, so items appear in
 * order, each taken once. In non-final builds a test button sends numbered messages through
 * FirebaseHelper.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NewsFeed : MonoBehaviour
{
    [SerializeField]
    Button testButton;
    [SerializeField]
    TextMeshProUGUI feedText;


    [SerializeField]
    float displayTime = 3f;
    [SerializeField]
    float pauseTime = 1f;


    int state;
    float timer;

    // Use this for initialization
    void Start()
    {
        if (SKUHelper.IsFinal())
        {
            Destroy(testButton.gameObject);
        }
        else
        {
            UIHelper.AddButton(testButton, TestButtonPressed);
        }

        if (FirebaseHelper.IsLoggedIn() == false)
        {
            // Destroy takes effect at the end of the frame, so the rest of Start still runs; the
            // feed is removed when no user is logged in.
            Destroy(gameObject);
        }

        feedText.text = string.Empty;
        state = 0;
        
    }

    void SendNewsfeedItem(string text)
    {
        FirebaseHelper.SendNewsFeedItem(text);
    }

    void UpdateQueue()
    {
        if (state == 0)
        {
            // wait for an item in queue
            if (GameVars.bingo.feedQueue.Count > 0 && GameVars.bingo.currentNewsfeedItem < GameVars.bingo.feedQueue.Count)
            {
                NewsFeedItem item = GameVars.bingo.feedQueue[GameVars.bingo.currentNewsfeedItem];
                // The read position is kept in GameVars rather than on this object, so it outlives
                // this component.
                GameVars.bingo.currentNewsfeedItem++;
                string text = item.message;
                text=GameVars.SanitizeString(text);
                feedText.text = text;

                timer = displayTime;
                state = 1;
            }
        }
        else if (state == 1)
        {
            // display
            timer = timer - Time.deltaTime;
            if (timer <= 0)
            {
                feedText.text = string.Empty;
                state = 2;
                timer = pauseTime;
            }
        }
        else if (state == 2)
        {
            // pause
            timer = timer - Time.deltaTime;
            if (timer <= 0)
            {
                state = 0;
            }
        }
    }

    void TestButtonPressed()
    {
        SendNewsfeedItem("Message " + GameVars.bingo.currentNewsfeedItemTest);
        GameVars.bingo.currentNewsfeedItemTest++;

    }

    // Update is called once per frame
    void Update()
    {
        UpdateQueue();
    }
}
