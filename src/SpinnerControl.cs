/*
 * Turns mouse swipes into torque on a Rigidbody2D spinner, counts whole turns each frame, and ends
 * a round once the swipe budget is used up and the spin has slowed. Update tracks rotation,
 * refreshes the shared statics that the text and shop managers read, checks the gameover
 * condition, and only then accepts a new swipe, which Spin converts to torque. Most round state
 * lives in public statics, so other scripts read and reset it directly. Start must run before
 * Spin, because it caches the inspector drag value that every spin scales.
 */
using UnityEngine;

public class SpinnerControl : MonoBehaviour
{
    public static bool isFree = true;
    public static int commonCount = 1;

    private int AntiClockwise = 1;

    [Header("Managers")]
    public TextManager TM;
    public GameController GC;
    public PlayerPrefsManager PPM;

    [Header("Spin Settings")]
    public float speedCoef;
    public int maxSpins;
    public GameObject EndSpinningButton;

    public static int angularVelocity;
    public static int speedUpgradeCoef;
    private float angularDrag;

    public static int swipesLeft;
    public static int spinCounter;
    public static int bestSpinAmount;

    public static bool canSpin;

    private Vector2 initialPos;
    private Vector2 finalPos;

    private Vector2 refVelocityForSmoothDamp;

    private float force;
    Rigidbody2D thisRigidbody;

    public static bool gameoverSet;

    #region Spin Counter Variables
    [Header("Spin Counter Variables")]
    private float totalRotation;
    private Vector3 lastPoint;
    public int nrOfRotations
    {
        get
        {
            return (int)totalRotation / 360;

        }
    }
    #endregion

    void Start()
    {
        thisRigidbody = GetComponent<Rigidbody2D> ();
        // Cached once, so each Spin scales the original drag: the heavy drag set by EndSpinning
        // and earlier grease reductions are replaced rather than compounded.
        angularDrag = thisRigidbody.angularDrag;

        swipesLeft = maxSpins;
        canSpin = true;

        lastPoint = transform.TransformDirection(Vector3.right);
        lastPoint.y = 0;

        spinCounter = 0;

        gameoverSet = false;

        bestSpinAmount = PPM.LoadBestSpinAmount();

        z = transform.rotation.z;
    }

    public static bool isAward = false;
    public static bool isBuff = false;
    public static int buffCount = 0;

    public int iiiii = 0;
    public int coins = 0;
    void Update()
    {
        iiiii = commonCount;
        coins = GameController.COINS;
        if (GameController.GameState == GameController.State.GAME && !EndSpinningButton.activeSelf && swipesLeft == 0)
            EndSpinningButton.SetActive(true);
        else if (swipesLeft > 0)
            EndSpinningButton.SetActive(false);

        Vector3 currentPoint = transform.TransformDirection(Vector3.right);
        currentPoint.y = 0;

        // The unsigned angle between the last and current projected directions gets its sign from
        // the cross product's y, so a 90 degree step with negative y adds -90.
        float diff = Vector3.Angle(lastPoint, currentPoint);

        if (Vector3.Cross(lastPoint, currentPoint).y < 0)
        {
            diff *= -1;
        }

        totalRotation += diff;
        lastPoint = currentPoint;

        // The cast truncates toward zero, so 725 accumulated degrees count as 2 spins.
        spinCounter = (int)(totalRotation / 360);

        if (bestSpinAmount < spinCounter)
        {
            bestSpinAmount = spinCounter;
            PPM.SaveBestSpinAmount(bestSpinAmount);
        }

        // The cast applies to the absolute value before integer division by ten, so 457.8 becomes
        // 45 and anything under 10 becomes 0. When the body is exactly at rest, the previous value
        // is kept.
        if (Mathf.Abs(thisRigidbody.angularVelocity) != 0)
            angularVelocity = (int)Mathf.Abs(thisRigidbody.angularVelocity) / 10;

        #region Gameover Conditions and Messages
        if (swipesLeft == 0 && !gameoverSet)
        {
            canSpin = false;

            // The award flag is raised only when commonCount is odd, no buff is active and an ad
            // is available. While it is true, swipes are ignored.
            if (commonCount % 2 == 1 && !isBuff)
            {
                if (RestlessEarningManager.haveAd)
                {
                    isAward = true;
                }
                else
                {
                    isAward = false;
                }
            }
            else
            {
                isAward = false;
            }

            // Gameover fires only after swipes run out and the reported speed drops to 0.
            // Resetting swipes and setting gameoverSet make this block run once per round.
            if (angularVelocity < 1 && !gameoverSet)
            {
                GC.SetGameover();
                gameoverSet = true;
                ResetSwipesLeft();

                totalRotation = 0;
            }
        }
        #endregion


        // A swipe counts when the button is released. Force is the pixel distance from press to
        // release, and a rightward drag sets the direction to 1.
        if (canSpin && !RestlessEarningManager.offlineEarningPanelActive && isFree && !isAward)
        {
            #region Mouse Input

            //Mouse
            if (Input.GetMouseButtonDown(0))
            {
                initialPos = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0))
            {

            }
            else if (Input.GetMouseButtonUp(0))
            {
                finalPos = Input.mousePosition;
                force = Vector2.Distance(initialPos, finalPos);
                AntiClockwise = finalPos.x > initialPos.x ? 1 : -1;
                Spin();
            }

            #endregion
        }
    }

    public static float z;

    /// <summary>
    /// Drag is reduced by greaseMultiplier percent, down to a floor of 0.05.
    /// </summary>
    void Spin()
    {
        float speedMultiplier = UpgradeManager.speedMultiplier;
        // The upgrade bonus is added to the base coefficient: speedCoef 0.5 with speedMultiplier
        // 600 gives 0.6.
        float speedmulti = speedCoef + (speedMultiplier / 6000);
        float greaseMultiplier = UpgradeManager.greaseMultiplier;
        float angularD = angularDrag * (1 - (greaseMultiplier / 100)) > 0.05f ? angularDrag * (1 - (greaseMultiplier / 100)) : 0.05f;
        thisRigidbody.angularDrag = angularD;
        // Torque is force times that coefficient times direction times 4, so a 200 pixel swipe at
        // 0.6 gives 480.
        thisRigidbody.AddTorque(force * speedmulti * AntiClockwise *4);
        swipesLeft--;

        TM.UpdateSwipesLeft();
    }

    public void ResetSwipesLeft()
    {
        swipesLeft = maxSpins;
    }

    public void EndSpinning()
    {
        // High drag brakes the spinner quickly. The next Spin restores the grease-scaled drag from
        // the cached value.
        thisRigidbody.angularDrag = 20;
    }
}
