using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bingo round (pop_scene_game): LevelController_Bingo with its drum, cards (all four card-count
/// holders, 1-4 cards, as the controller picks one by GameVars.bingo.numCardsIndex, mega too), caller,
/// lotto, timer ring, popups and HUD; the zone backdrops it loads beside it ("Zone0".., Pop_ZoneOverlay)
/// and the first-time help overlay scene "UI_HelpOverlay".
/// </summary>
public static partial class Scenes
{
    const string ZoneBackdropBaseName = "Zone";

    static void RegisterGame()
    {
        EngineHost.RegisterScene("pop_scene_game", BuildGame);
        EngineHost.RegisterScene("UI_HelpOverlay", BuildHelpOverlay);
        for (int i = 0; i < GlobalDatabase.GetAsset().levelInfo.Count; i++)
        {
            string name = ZoneBackdropBaseName + i;
            EngineHost.RegisterScene(name, () => BuildZoneBackdrop(name));
        }
    }

    static void BuildGame()
    {
        GlobalDatabase db = GlobalDatabase.GetAsset();
        GameObject root = SceneKit.Root("pop_scene_game");
        var lc = SceneKit.Add<LevelController_Bingo>(root, "LevelController");
        SceneKit.Set(lc, "buyablesDatabase", db.buyablesDatabase);
        SceneKit.Set(lc, "taskController", db.taskController);

        // The drum, above the cards: balls bounce in a circle of radius 3 round its centre; the hole sits inside it.
        var holder = lc.ballsHolder;
        holder.transform.localPosition = new Vector3(0f, 4f, 0f);
        SceneKit.Set(holder, "ballPrefab", BallPrefab(root, "Ball"));
        SceneKit.Set(holder, "holeRadius", 1.2f);
        holder.radius = 3f;
        holder.radialBallSpeedA = 3f;
        holder.radialBallSpeedB = 5f;
        holder.radialBounceOffset = 30f;
        holder.xvel0 = holder.yvel0 = 1f;
        holder.xvel1 = holder.yvel1 = 2f;
        holder.doorFadeSpeed = 2f;
        holder.holeTransform.localPosition = new Vector3(0f, -2f, 0f);
        holder.cornerMarker1.localPosition = new Vector3(-3f, -3f, 0f);
        holder.cornerMarker2.localPosition = new Vector3(3f, 3f, 0f);

        var info = lc.bingoInfo;
        SceneKit.Set(info, "cardNumberPrefab", CardNumberPrefab(root, db));
        SceneKit.Set(info, "ballPrefab", BallPrefab(root, "ShownBall"));
        SceneKit.Set(info, "bonusGridW", 5);
        SceneKit.Set(info, "bonusGridH", 1);
        SceneKit.Set(info, "bonusSpacingX", 1f);
        SceneKit.Set(info, "bonusCardNumberScale", 1f);
        Label(info.chestRevealGO, "chest", "treasure chest unlocked");

        // Cards: holder c holds c+1 cards, 9x3 cells, line i is row i.
        var linePopup = SceneKit.Prefab<Card_BingoLinePopup>(root, "BingoLinePopup");
        var cardNumber = SceneKit.Get<BingoCardNumber>(info, "cardNumberPrefab");
        var holders = new GameObject[4];
        for (int c = 0; c < 4; c++)
        {
            holders[c] = SceneKit.Child(lc.gameObject, "cards" + (c + 1));
            BingoCard[] cards = SceneKit.Array<BingoCard>(lc, "bingoCards" + (c + 1), c + 1, holders[c]);
            foreach (BingoCard card in cards)
            {
                card.gridW = 9;
                card.gridH = 3;
                card.numBallNumbersPerColumnGroup = 10;
                card.spacingX = card.spacingY = card.cardNumberScale = 1f;
                SceneKit.Set(card, "buyablesDatabase", db.buyablesDatabase);
                SceneKit.Set(card, "cardNumberPrefab", cardNumber);
                SceneKit.Set(card, "bingoPopupPrefab", linePopup);
                SceneKit.Array<SpriteRenderer>(card, "columnColorSpriteRenderers", 9);
                SceneKit.Array<Transform>(card, "lineMarkers", 4);
                SceneKit.Array<Transform>(card, "bingoPopupTransforms", 3);
                SceneKit.Get<List<Transform>>(card, "lineMarkers")[3].localPosition = new Vector3(8f, 0f, 0f);
                var lines = Enumerable.Range(0, 3).Select(y => new BingoLineDef
                {
                    name = "row" + (y + 1),
                    cells = Enumerable.Range(0, 9).Select(x => new IntVector2(x, y)).ToList()
                }).ToArray();
                SceneKit.Set(card, "bingoLines", lines);
            }
        }
        SceneKit.Set(lc, "bingoCardHolders", holders);

        // Pre-round countdown: [0] is "GO", [1..3] the digits.
        CountdownNumber[] countdown = SceneKit.Array<CountdownNumber>(lc, "pregameCountdownSpriteGOs", 4, lc.pregameCountdownGO);
        for (int i = 0; i < 4; i++)
        {
            Label(countdown[i].gameObject, "countdown", i == 0 ? "GO" : i.ToString());
        }
        lc.pregameCountdownGO.SetActive(false);

        // The lotto card: five numbers and the prize texts inside the card.
        var lotto = lc.lottoCard;
        foreach (LottoCardNumber n in SceneKit.Array<LottoCardNumber>(lotto, "cards", 5, SceneKit.Get<GameObject>(lotto, "cardGO")))
        {
            Label(n.tickGO, "tick", "matched");
        }
        SceneKit.Set(lotto, "gemPrizes", new[] { 1, 2, 5, 10, 25 });
        SceneKit.Nest(lotto, "cardGO", "prizeNumGems", "prizeNumberText", "numGoesText");

        var ring = lc.timerRing;
        SceneKit.Array<SpriteRenderer>(ring, "segments", 10);
        SceneKit.Set(ring, "fadeSpeed", 2f);
        SceneKit.Set(ring, "loseTimeTimerMax", 1f);

        // Popups and effects the round clones.
        var xpPopup = SceneKit.Prefab<Pop_BingoCardXpPopup>(root, "XpPopup");
        lc.bingoCardXpPopupPrefab = xpPopup;
        foreach (string kind in new[] { "ExtraTime", "Cash", "FreeNumber", "BonusLine", "HelpingHand", "Gem", "ColumnIndicator", "XP", "Daub" })
        {
            var pop = SceneKit.Prefab<Pop_BingoPowerupPopup>(root, kind + "Popup");
            SceneKit.Set(pop, "stopScaleCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f));
            SceneKit.Set(lc, "powerupPopup" + kind + "Prefab", pop);
        }
        foreach (string effect in new[] { "failParticleSystem", "successParticleSystem", "powerupParticleSystem", "keyParticleSystem" })
        {
            SceneKit.Set(lc, effect, SceneKit.Prefab<ParticleSystem>(root, effect).gameObject);
        }

        // The HUD: accept/reject, the more-time offer (its buttons in their areas) and the hint hands.
        var hud = SceneKit.Add<HUDControllerScript>(root, "HUD").hud_bingo;
        SceneKit.Fill(hud);
        SceneKit.Fill(hud.moreBallsOffer);
        SceneKit.Nest(hud.moreBallsOffer, "watchVideoGO", "watchVideoButton", "watchVideoText");
        SceneKit.Nest(hud.moreBallsOffer, "buyBallsGO", "buyBallsButton", "buyBallsText");
        SceneKit.Nest(hud.moreBallsOffer, "mainGO", "watchVideoGO", "buyBallsGO", "closeButton", "timerGO", "fillBar");
        SceneKit.Get<GameObject>(hud.moreBallsOffer, "mainGO").AddComponent<CanvasGroup>();
        Label(hud.helpHandLeftGO, "hint", "hint: reject");
        Label(hud.helpHandRightGO, "hint", "hint: accept");
        // The Win button ends the round at once: a test button the scene keeps hidden.
        SceneKit.Get<Button>(hud, "buttonWin").gameObject.SetActive(false);

        var backdrop = SceneKit.Child(root, "zoneBackground").AddComponent<Pop_ZoneBackgroundLoaderInGame>();
        SceneKit.Set(backdrop, "zoneBaseName", ZoneBackdropBaseName);
        root.AddComponent<RoundView>();
        HelpButton(root, HelpScreen.Game);
        SceneKit.Activate(root);
    }

    /// <summary>A ball: sprites under its inner object; it grows into view along revealCurve.</summary>
    static BingoBall BallPrefab(GameObject root, string name)
    {
        var ball = SceneKit.Prefab<BingoBall>(root, name);
        SceneKit.Set(ball, "revealTime", 0.3f);
        SceneKit.Set(ball, "revealCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        SceneKit.Nest(ball, "innerGO", "innerGO_SPR", "numberText_SPR", "ballOverlaySprite", "ballSprite");
        return ball;
    }

    /// <summary>A card cell: the daub (check) flies in and bounces, the sticker flies to the pot.</summary>
    static BingoCardNumber CardNumberPrefab(GameObject root, GlobalDatabase db)
    {
        var cell = SceneKit.Prefab<BingoCardNumber>(root, "CardNumber");
        SceneKit.Set(cell, "buyablesDatabase", db.buyablesDatabase);
        foreach (string curve in new[] { "stickerVelCurve", "daubMoveVelCurve" })
        {
            SceneKit.Set(cell, curve, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }
        SceneKit.Set(cell, "checkAnimCurve", AnimationCurve.Linear(0f, 1.3f, 1f, 1f));
        SceneKit.Set(cell, "checkTimerMax", 0.5f);
        SceneKit.Set(cell, "checkAlphaTimerMax", 0.3f);
        SceneKit.Nest(cell, "checkHolderGO", "checkGO", "checkSpriteRenderer");
        SceneKit.Nest(cell, "textSpriteScalerGO", "numberText_SPR");
        SceneKit.Nest(cell, "textSpriteGO", "textSpriteScalerGO");
        return cell;
    }

    /// <summary>The in-game help: Pop_HelpOverlay, which keeps the round's page, and its close button.</summary>
    static void BuildHelpOverlay()
    {
        GameObject root = SceneKit.Root("UI_HelpOverlay");
        var overlay = root.AddComponent<UI_HelpOverlay>();
        SceneKit.Set(overlay, "helpOverlay", HelpPages(SceneKit.Add<Pop_HelpOverlay>(root, "helpOverlay")));
        SceneKit.Activate(root);
    }

    /// <summary>A zone's backdrop scene: Pop_ZoneOverlay over its canvas.</summary>
    static void BuildZoneBackdrop(string name)
    {
        GameObject root = SceneKit.Root(name);
        SceneKit.Fill(root.AddComponent<Pop_ZoneOverlay>());
        SceneKit.Add<Canvas>(root, "canvas");
        SceneKit.Activate(root);
    }

    /// <summary>
    /// What the round draws with sprites, as text for the console: the ball in the hole, each
    /// card's rows (n* daubed, s sticker, m mega token, -- empty cell), the time the ring shows
    /// and the keys collected.
    /// </summary>
    class RoundView : MonoBehaviour
    {
        LevelController_Bingo lc;
        TextMeshProUGUI ball, time, keys;
        readonly Dictionary<BingoCard, TextMeshProUGUI> cards = new Dictionary<BingoCard, TextMeshProUGUI>();

        void Start()
        {
            lc = LevelController_Bingo.Inst();
            ball = Label(SceneKit.Get<GameObject>(lc.bingoInfo, "revealedBallHolder"), "ballInHole", "");
            time = Label(lc.timerRing.gameObject, "timeLeft", "");
            keys = Label(SceneKit.Get<GameObject>(lc, "keyPanelGO"), "keys", "");
            foreach (BingoCard card in lc.bingoCards)
            {
                cards[card] = Label(card.gameObject, "card" + cards.Count, "");
            }
        }

        void LateUpdate()
        {
            BingoBall b = lc.bingoInfo.GetCurrentBall();
            if (b != null)
            {
                ball.text = b.type == BingoBall.Type.Number ? b.ballNumber.ToString()
                    : b.type == BingoBall.Type.Powerup ? "powerup " + GlobalDatabase.GetAsset().powerupDatabase.GetItem(b.powerupIndex).description
                    : b.type == BingoBall.Type.Bonus ? "key" : b.type == BingoBall.Type.Bad ? "bad ball" : "token";
            }
            time.text = Mathf.CeilToInt(lc.countdownTimer).ToString();
            keys.text = Enumerable.Range(0, 5).Count(i => lc.bingoInfo.GetBonusByBallIndex(i)?.IsChecked() == true) + "/5";
            foreach (var pair in cards)
            {
                var sb = new StringBuilder();
                List<BingoCardNumber> cells = pair.Key.GetAllOccupiedNumbers();
                for (int row = 0; row < pair.Key.gridH; row++)
                {
                    sb.Append(row > 0 ? " | " : "");
                    var inRow = cells.Where(n => n.GetRowIndex() == row).ToDictionary(n => n.cardIndex / 10);
                    for (int col = 0; col < 9; col++)
                    {
                        BingoCardNumber n;
                        sb.Append(col > 0 ? " " : "").Append(!inRow.TryGetValue(col, out n) ? "--" : (n.cardIndex + 1)
                            + (n.IsChecked() ? "*" : "") + (n.hasSticker ? "s" : "") + (n.hasMegaToken ? "m" : ""));
                    }
                }
                pair.Value.text = sb.Append(" | lines " + pair.Key.GetNumLinesComplete()).ToString();
            }
        }
    }
}
