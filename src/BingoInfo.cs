/*
 * Runs the bingo board's side panel: the bonus cell grid, the ball shown in the hole, and balls
 * animating off. The controller calls InitFromController first, since it creates the displayed
 * ball and lists that UpdateFromController iterates. After that it ticks everything each frame.
 * SetCurrentBall and StartBallMovingOff share currentBall, and ShimmyPot animates the repository
 * marker that card stickers fly to.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using AdvancedInspector;

public class BingoInfo : MonoBehaviour
{  
    [SerializeField] [Group("Prefabs")] private BingoCardNumber cardNumberPrefab;
    [SerializeField] [Group("Prefabs")] private BingoBall 		ballPrefab;
	[SerializeField] [Group("Prefabs")] private GameObject 		correctParticleSystemPrefab;
	[SerializeField] [Group("Prefabs")] private GameObject 		failParticleSystemPrefab;

	[SerializeField] [Group("Links")] private GameObject 		revealedBallHolder;
	
	[SerializeField] [Group("Links")] private GameObject 		removedBallHolder;
	
	[SerializeField] [Group("Links")] public GameObject 		chestRevealGO;
	[SerializeField] [Group("Links")] public Transform 		repositoryMarkerTransform;
	[SerializeField] [Group("Links")] public SpriteRenderer 	repositoryMarkerGlow;

	//Bingo Bonus
	[SerializeField] [Group("BonusSetup")] private int 			bonusGridW;
	[SerializeField] [Group("BonusSetup")] private int 			bonusGridH;
	[SerializeField] [Group("BonusSetup")] public float 		bonusSpacingX;
	[SerializeField] [Group("BonusSetup")] public float 		bonusSpacingY;
	[SerializeField] [Group("BonusSetup")] public float        bonusCardNumberScale;
	[SerializeField] [Group("BonusSetup")] public float        bonusGridOffsetX;
	[SerializeField] [Group("BonusSetup")] public float        bonusGridOffsetY;




	int 					currentBallIndex;
	
	BingoBall               displayedBall;

	List<BingoBall>			removedBalls;

	BingoBall               currentBall;	
    List<BingoCardNumber>   bonusCards;
	int multiplier;

	int 					levelCash;

	public void InitFromController()
	{
        // One displayed ball is created and then reused. Each new current ball is copied into it
        // instead of a new instance being made.
        displayedBall = Instantiate<BingoBall>(ballPrefab);
		displayedBall.InitRevealedBall();
		displayedBall.transform.parent 			= revealedBallHolder.transform;
        displayedBall.transform.localPosition 	= Vector3.zero;
        displayedBall.transform.localScale 		= Vector3.one;

		// Starting with no ball hides the revealed ball holder.
		removedBalls = new List<BingoBall>();
		SetCurrentBall(null);
		multiplier = -1;
		levelCash = 0;
		chestRevealGO.SetActive(false);

        InitBonus();
	}

	/// <summary>
	/// Runs two sequences in parallel. X scales to 1.2 and back in 0.15 seconds each, with the glow
	/// tweening to white over 2 seconds from the second step. Y scales in 0.225 seconds each way,
	/// followed by a 2-second tween to black.
	/// </summary>
	public void ShimmyPot()
	{
		Sequence s1 = DOTween.Sequence();
		Sequence s2 = DOTween.Sequence();

		float scale = 1.2f;
		float time = 0.15f;
		float time2 = 0.075f;

		s1.Append(repositoryMarkerTransform.DOScaleX(scale, time));
		s1.Append(repositoryMarkerTransform.DOScaleX(1, time));
		s1.Join(repositoryMarkerGlow.DOColor(Color.white, 2));

		s2.Append(repositoryMarkerTransform.DOScaleY(scale, time + time2));
		s2.Append(repositoryMarkerTransform.DOScaleY(1, time + time2));
		s2.Append(repositoryMarkerGlow.DOColor(Color.black, 2));
	}

    /// <summary>
    /// In mega bingo the list stays empty, so CheckAllComplete returns true and cell updates do
    /// nothing. Otherwise cells are numbered in row-major order: with bonusGridW of 3, row 1 column
    /// 2 gets index 5.
    /// </summary>
    void InitBonus()
    {
        bonusCards = new List<BingoCardNumber>();

		if(GameVars.bingo.isPlayingMegaBingo)
		{
			return;
		}

		int ballIndex = 0;
		for (int row = 0; row < bonusGridH; row++)
		{
			for (int col = 0; col < bonusGridW; col++)
			{
				BingoCardNumber newCardNumber = Instantiate<BingoCardNumber>(cardNumberPrefab);
				newCardNumber.InitBonusCardFromController (transform, col, row, ballIndex);
				bonusCards.Add(newCardNumber);
				
				ballIndex++;
			}	
		}
    }

    /// <summary>
    /// Linear search over the bonus cells that returns null when no cell has that index.
    /// </summary>
    public BingoCardNumber GetBonusByBallIndex(int ballIndex)
    {
        foreach(BingoCardNumber cardNumber in bonusCards)
        {
            if(cardNumber.cardIndex == ballIndex)
            {
                return cardNumber;
            }
        }

        return null;
    }
    
	public int GetBonusMultiplier()
	{
		return 1;
	}
    
	bool CheckAllComplete()
	{
		for(int i = 0; i < bonusCards.Count; i++)
		{
			if(!bonusCards[i].IsChecked())
			{
				return false;
			}
		}
		return true;
	}
    
    public void UpdateFromController(float dt)
    {
        foreach(BingoCardNumber card in bonusCards)
        {
            card.UpdateFromController(dt);
        }
        displayedBall.UpdateFromController(dt);
		
		for(int i_b = 0; i_b < removedBalls.Count; i_b++)
		{
			removedBalls[i_b].UpdateFromController(dt);
		}

		// Only the oldest removed ball is checked, and at most one is destroyed per frame. A later
		// ball that finishes first waits until the balls ahead of it are gone.
		if(removedBalls.Count > 0)
		{
			if(removedBalls[0].state == BingoBall.State.RemovedFinishedMoving)
			{
				Destroy(removedBalls[0].gameObject);
				removedBalls.RemoveAt(0);
			}

		}
    }

    
	public void StartGoodParticles()
	{
		GameObject go = Instantiate(correctParticleSystemPrefab);
		// Effects spawn one unit above the displayed ball in world space.
		go.transform.position = displayedBall.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
	}
	
	public void StartBadParticles()
	{
		GameObject go = Instantiate(failParticleSystemPrefab);
		go.transform.position = displayedBall.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
	}

	
	public bool IsBallInHole()
	{
		return (currentBall != null);
	}

	public BingoBall GetCurrentBall()
	{
		return currentBall;
	}

	/// <summary>
	/// Spawns a copy of the current ball at double scale under removedBallHolder for the update
	/// loop to animate. currentBall itself is left set.
	/// </summary>
	public void StartBallMovingOff()
	{
		BingoBall ball = Instantiate<BingoBall>(ballPrefab);
        ball.InitRemovedBall(currentBall);
		ball.transform.parent = removedBallHolder.transform;
        ball.transform.localPosition = Vector3.zero;
        ball.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		
		removedBalls.Add(ball);
	}

	/// <summary>
	/// Null hides the revealed holder. Any other ball is copied into the displayed ball, which
	/// restarts its reveal before being shown.
	/// </summary>
	public void SetCurrentBall(BingoBall _currentBall)
	{
		currentBall = _currentBall;
		if(currentBall == null)
		{
			//If we are display empty
			revealedBallHolder.SetActive(false);
		}else
		{
			//else display new ball
			displayedBall.SetFrom(currentBall);
			displayedBall.InitReveal();
			revealedBallHolder.SetActive(true);
		}
	}
}
