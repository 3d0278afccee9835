/*
 * Turns tap input into a running character's speed and drives its Animator from that speed. Start
 * reads the energy-meter mode and the stored upgrade count, then derives maxSpeed and the next
 * upgrade cost. Each frame, Update turns input into a targetSpeed and tracks energy. Each physics
 * step, FixedUpdate clamps targetSpeed, eases currentSpeed toward it, times the race and measures
 * kmph from how far the transform moved. Trigger colliders named RaceStart and RaceGoal flip the
 * two race flags that the timer and the clamps depend on.
 */
using UnityEngine;
using CnControls;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class BotControlScript : MonoBehaviour
{
    public string characterName;
    public int characterId;
    
    public float maxEnergy = 100f;
    public float currentEnergy= 100f;
    public float energyLostRate = 1f;
     
    public float baseSpeed = 3f;
    public float maxSpeed = 5f;
    public float currentSpeed = 1f;
    public float acceleration = 1f;
    public float speedStep = 0.05f;
    public float animSpeed = 1.5f;
    public float lookSmoother = 3f;    
    
    /// <summary>
    /// Highest currentSpeed reached, updated each frame while the race is not over.
    /// </summary>
    public float maxspeedGOT = 0;
    public bool useKeyBoard = true;
    public float[] prizesGoal;
    /// <summary>
    /// Speed added to maxSpeed per purchased upgrade, over a fixed base of 3.
    /// </summary>
    private float upgradeValue = 0.2f;
    private int upgradeCostBase = 10;
    
    /// <summary>
    /// Grace period in seconds after an accepted tap before targetSpeed starts to decay.
    /// </summary>
    private float butFrameSkip = 0.16f;
    /// <summary>
    /// Tap rate in taps per second at which a tap sets targetSpeed to the full maxSpeed.
    /// </summary>
    private float tapsK = 11f;
    
    public bool useEnergyMeter;
    
    public int unlockCost;
    public float unlockPaid;
    public bool purchased;
    public int speedUpgrades;
    public int nextUpgradeCost;
    
    private float minSpeed;
    
    public float targetSpeed;
    public Animator anim;
    
    public float raceTime;
    public bool racestarted  = false;
    public bool raceover = false;
    
    public float kmph;
    public float average_kmph;
    
    /// <summary>
    /// Ring buffer of the last five tap intervals in seconds, written by CalcTime at index
    /// timecount.
    /// </summary>
    public float[] timearray = new float[5];
    private Vector3 lastPosition;

    /// <summary>
    /// Alternation state for tap mode: 0 means no tap yet, 2 means Fire1 came last, and 1 means
    /// Fire2 came last.
    /// </summary>
    public int nextButton = 0;
    private float curFrameSkip = 0f;
    
    private float pastTime = 0f;
    
    private float lastTapTime = 0f;
    private int timecount = 0;
    public float timeaverage = 0f;
    
    bool firstClicked = false;

    public float playInterval = 0.05f;
    public float nextplay;
    
   



    void Start()
    {
        useEnergyMeter = PlayerScore.UseEnergyMeter;
        
        anim = gameObject.GetComponent<Animator>();
        if (anim.layerCount == 2)
        {
            anim.SetLayerWeight(1, 1);
        }
        lastPosition = transform.position;
        
        currentEnergy = maxEnergy;
        
        // Upgrades are stored per character at index characterId - 1. A stored zero is replaced by
        // a count derived from baseSpeed and saved back; the int cast truncates, so baseSpeed 3
        // stays at 0.
        speedUpgrades = PlayerScore.GetPurchasedUpgrade(characterId -1);
        if(speedUpgrades == 0)
        {
            speedUpgrades = (int)((baseSpeed - 3f) / upgradeValue);
            PlayerScore.SetUpgrade(characterId-1, speedUpgrades);
        }
        // Cost doubles with each upgrade, and maxSpeed grows linearly: 3 upgrades give a cost of
        // 10 * 8 = 80 and a maxSpeed of 3 + 0.6 = 3.6.
        nextUpgradeCost = upgradeCostBase * (int)Mathf.Pow(2, speedUpgrades);
        maxSpeed = 3f + speedUpgrades * upgradeValue;
        // Seeding every slot with 0.0075 s makes the first taps count as very fast: the average of
        // 1/0.0075, about 133 taps/s, is capped to 11, so the first tap sets targetSpeed to the
        // full maxSpeed.
        for (int i = 0; i < timearray.Length; i++) {
            timearray[i] = 0.0075f;
        }
        
    }

    /// <summary>
    /// Re-reads the stored upgrade count without Start's zero fallback, so a purchase made after
    /// Start shows up in cost and maxSpeed.
    /// </summary>
    public void UpdateStats() {
        speedUpgrades = PlayerScore.GetPurchasedUpgrade(characterId-1);
        nextUpgradeCost = upgradeCostBase * (int)Mathf.Pow(2, speedUpgrades);
        maxSpeed = 3f + speedUpgrades * upgradeValue;
    }
    
    /// <summary>
    /// The mode is read once in Start, so one pair of methods handles the whole run.
    /// </summary>
    void FixedUpdate()
    {
        if(!useEnergyMeter) {
            NoEnergyFixedUpdate();
        } else {
            EnergyFixedUpdate();
        }
    }
     
    void Update()
    {
        if(!useEnergyMeter) {
            NoEnergyUpdate();
        } else {
            EnergyUpdate();
        }
    }
 
     /// <summary>
     /// Tap mode needs Fire1 and Fire2 to alternate, because a repeat of the same button is
     /// ignored. Each accepted tap sets targetSpeed from the recent tap rate and restarts the grace
     /// timer.
     /// </summary>
     void NoEnergyUpdate()
    {
        if (!raceover) {
       
                pastTime += Time.deltaTime;
        
                        if (CnInputManager.GetButtonDown("Fire1") || (useKeyBoard && Input.GetKeyDown(KeyCode.A)))
                        {
                            if (nextButton == 0 || nextButton == 1)
                            {
                                CalcTime();
                                targetSpeed = timeaverage;
                                curFrameSkip = butFrameSkip;
                                nextButton = 2;
                            }
                        }
            
                        if ((CnInputManager.GetButtonDown("Fire2") || (useKeyBoard && Input.GetKeyDown(KeyCode.D))) && (nextButton == 0 || nextButton == 2))
                        {
                                CalcTime();
                                targetSpeed = timeaverage;
                                curFrameSkip = butFrameSkip;
                                nextButton = 1;
                        }
                        else
                        {
                            if (curFrameSkip <= 0)
                            {
                                targetSpeed -= speedStep * 10 * Time.deltaTime;
                            }
                            else
                            {
                                curFrameSkip -= Time.deltaTime;
                            }
                        }
                        if (currentSpeed > maxspeedGOT)
                        {
                            maxspeedGOT = currentSpeed;
                        }
                        if (useEnergyMeter) {
                            if(currentSpeed > 1f) {
                                currentEnergy -= energyLostRate * currentSpeed * 1f * Time.deltaTime;
                            } else {
                                currentEnergy += energyLostRate * maxSpeed * 1.5f * Time.deltaTime;
                            }
                            if (currentEnergy > maxEnergy)
                            {
                                currentEnergy = maxEnergy;
                            }
                            if(currentEnergy < 0) {
                            currentEnergy = 0;
                        }
                        }
            
            
        }
    }
    
    /// <summary>
    /// raceTime grows only between RaceStart and RaceGoal. After the finish it is rounded to
    /// hundredths, and average_kmph assumes 100 units covered: a raceTime of 20 gives 5 units/s,
    /// then 18, then 12 after the final division.
    /// </summary>
    void NoEnergyFixedUpdate()
    {
        if (racestarted) {
            raceTime += Time.deltaTime;
        }
        if (raceover) {
            raceTime = Mathf.Round(raceTime * 100) / 100;
            targetSpeed = 0f;
            average_kmph = (100f / raceTime) * 60f * 60f / 1000f / 1.5f;
        }



        // Speed comes from the distance moved since the previous physics step, converted with the
        // same factors as average_kmph.
        kmph = (transform.position - lastPosition).magnitude / Time.deltaTime * 60f * 60f / 1000f / 1.5f;
        lastPosition = transform.position;

        if (raceover) kmph = 0f;
        
        // targetSpeed is floored at minSpeed during the race and at 0 otherwise, then capped at
        // maxSpeed. With no energy left, it is also capped at 1.
        if(racestarted && !raceover) {
            if (targetSpeed < minSpeed) {
                targetSpeed = minSpeed;
            }
        } else {
            if (targetSpeed < 0f) {
                targetSpeed = 0f;
            }
        }
        if (targetSpeed > maxSpeed) {
            targetSpeed = maxSpeed;
        }
        if(useEnergyMeter && currentEnergy <=0 && targetSpeed > 1f) {
            targetSpeed = 1f;
        }

        // currentSpeed changes by at most acceleration units per second, twice that after the
        // finish. With acceleration 1, slowing from 3 to 0 takes 3 s during the race and 1.5 s
        // after it.
        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, acceleration * Time.deltaTime * (raceover?2f:1f));

        if(currentSpeed < 0) {
            currentSpeed = 0;
        }

        if (currentSpeed > maxSpeed) {
            currentSpeed = maxSpeed;
        }

       

       
            float moveDirection = 0f;

            anim.SetFloat("Speed", currentSpeed);
            anim.SetFloat("Direction", moveDirection);

            // The playback rate follows currentSpeed, so a standing character falls back to
            // animSpeed rather than a rate of 0.
            if (currentSpeed <= 0)
            {
                anim.speed = animSpeed;
            }
            else
            {
                anim.speed = currentSpeed;
            }

    }
    
    
    
    /// <summary>
    /// Energy mode nudges targetSpeed with no alternation. The A and D keys use GetKey, so holding
    /// one applies 0.1 every frame, while Fire buttons count only on the press.
    /// </summary>
    void EnergyUpdate()
    {
        if (!raceover) {
       
                pastTime += Time.deltaTime;
        
                        if (CnInputManager.GetButtonDown("Fire1") || (useKeyBoard && Input.GetKey(KeyCode.A))) {
                            PaceDown();
                        }

                        if (CnInputManager.GetButtonDown("Fire2") || (useKeyBoard && Input.GetKey(KeyCode.D))) {
                            PaceUp();
                       }
                        else
                        {
                            if (curFrameSkip <= 0)
                            {
                                targetSpeed -= speedStep * 10 * Time.deltaTime;
                            }
                            else
                            {
                                curFrameSkip -= Time.deltaTime;
                            }
                        }
                        if (currentSpeed > maxspeedGOT)
                        {
                            maxspeedGOT = currentSpeed;
                        }
                        // Above speed 1, energy drains at energyLostRate * currentSpeed per
                        // second: at speed 4 with a rate of 1, 100 energy lasts 25 s. At or below
                        // 1 it refills at 1.5 * maxSpeed per second, and it is kept within 0 to
                        // maxEnergy.
                        if (useEnergyMeter) {
                            if(currentSpeed > 1f) {
                                currentEnergy -= energyLostRate * currentSpeed * 1f * Time.deltaTime;
                            } else {
                                currentEnergy += energyLostRate * maxSpeed * 1.5f * Time.deltaTime;
                            }
                            if (currentEnergy > maxEnergy)
                            {
                                currentEnergy = maxEnergy;
                            }
                            if(currentEnergy < 0) {
                            currentEnergy = 0;
                        }
                        }
        
        }
    }
    
    /// <summary>
    /// Same steps as NoEnergyFixedUpdate, except that kmph is not zeroed after the finish.
    /// </summary>
    void EnergyFixedUpdate()
    {
        if (racestarted) {
            raceTime += Time.deltaTime;
        }
        if (raceover) {
            raceTime = Mathf.Round(raceTime * 100) / 100;
            targetSpeed = 0f;
            average_kmph = (100f / raceTime) * 60f * 60f / 1000f / 1.5f;
        }



        kmph = (transform.position - lastPosition).magnitude / Time.deltaTime * 60f * 60f / 1000f / 1.5f;
        lastPosition = transform.position;

        if(racestarted && !raceover) {
            if (targetSpeed < minSpeed) {
                targetSpeed = minSpeed;
            }
        } else {
            if (targetSpeed < 0f) {
                targetSpeed = 0f;
            }
        }
        if (targetSpeed > maxSpeed) {
            targetSpeed = maxSpeed;
        }
        if(useEnergyMeter && currentEnergy <=0 && targetSpeed > 1f) {
            targetSpeed = 1f;
        }

        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, acceleration * Time.deltaTime * (raceover?2f:1f));

        if(currentSpeed < 0) {
            currentSpeed = 0;
        }

        if (currentSpeed > maxSpeed) {
            currentSpeed = maxSpeed;
        }

            float moveDirection = 0f;

            anim.SetFloat("Speed", currentSpeed);
            anim.SetFloat("Direction", moveDirection);

            if (currentSpeed <= 0)
            {
                anim.speed = animSpeed;
            }
            else
            {
                anim.speed = currentSpeed;
            }

    }
    
    
    /// <summary>
    /// Fixed step, with no limit here; FixedUpdate applies the maxSpeed and floor clamps.
    /// </summary>
    void PaceUp() 
    {
        targetSpeed += 0.1f;
        
    }
    
    void PaceDown() 
    {
        targetSpeed -= 0.1f;
        
    }
    
    
    /// <summary>
    /// Records the interval since the previous tap, though the first tap only sets the timestamp
    /// while the index still advances. It then converts the mean interval into taps per second,
    /// caps that at tapsK and scales it into 0 to maxSpeed: a tap every 0.2 s gives 5/11 of
    /// maxSpeed, about 1.64 at maxSpeed 3.6.
    /// </summary>
    void CalcTime() {
        
        if (firstClicked) {
            timearray[timecount] = Time.time - lastTapTime;
        }
        firstClicked = true;
        lastTapTime = Time.time;

        timecount++;
        if (timecount >= timearray.Length) {
            timecount = 0;
        }

        timeaverage = 0f;
        for (int i = 0; i < timearray.Length; i++) {
            timeaverage += timearray[i];
        }
        timeaverage = 1f / (timeaverage / timearray.Length);
        if (timeaverage > tapsK) {
            timeaverage = tapsK;
        }
        timeaverage = maxSpeed * (timeaverage / tapsK);
    }
    
    /// <summary>
    /// Triggers are matched by the other object's name. RaceGoal clears racestarted, so raceTime
    /// stops growing and the finish rounding takes over.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        if (other.name == "RaceStart") {
            racestarted = true;
        }
        else if(other.name =="RaceGoal")
        {
            raceover = true;
            racestarted = false;
            
        }
       
    }
    

}
