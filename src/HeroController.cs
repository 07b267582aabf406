/*
 * Moves the hero horizontally toward a target x on each physics step, at walk, run or sick-walk
 * speed, with the matching HeroAnimation state. It runs a stored HeroDone callback when the hero
 * arrives or when an interaction animation finishes. Sickness is a 0..1 value that Update can ease
 * toward a target over a duration; it slows walking and turns running off. Sickness, running, last
 * destination, clicked object and texture map are written to PersistentData as they change, and
 * Start reads them back to replay a saved click or destination. A chapter-select hero skips that
 * restore and ignores SetDestination, using SetChapterSelectDestination instead.
 */
using UnityEngine;

[RequireComponent(typeof(HeroAnimation))]
public class HeroController : MonoBehaviour
{
    /// <summary>
    /// Signature of the callback run when the hero reaches a destination or finishes an interaction
    /// animation.
    /// </summary>
    public delegate void HeroDone();

    /// <summary>
    /// Only one callback is pending at a time; each accepted destination or Interact call replaces
    /// it. It is not cleared after it runs, and FixedUpdate calls it only on the step where a walk
    /// or run animation changes to idle.
    /// </summary>
    private HeroDone heroDoneCallback;

    /// <summary>
    /// Set by Quit; when true, FixedUpdate skips the arrival callback.
    /// </summary>
    private bool isQuitting = false;
    private bool isChapterHero;
    /// <summary>
    /// The point the hero moves toward. SetDestination copies y and z from the current position, so
    /// movement stays horizontal; SetPosition sets all three.
    /// </summary>
    private Vector3 target = default(Vector3);

    private HeroAnimation anim;

    private GameObject shadow;

    private HeroAnimation shadowAnim;
    /// <summary>
    /// Chooses run over walk speed and animation. Every SetHeroSickness call sets it to false.
    /// </summary>
    private bool isRunning = false;
    private bool isHeroSick;

    /// <summary>
    /// Speed used while sick, recomputed whenever sickStatus changes.
    /// </summary>
    private float curSickWalkSpeed = 0f;
    private bool isSickTransitioning;
    /// <summary>
    /// Current sickness, 0 to 1; any value above 0 counts as sick.
    /// </summary>
    private float sickStatus;

    /// <summary>
    /// Transition bookkeeping: progress is elapsed time over duration, amount is target minus start
    /// (signed), and start time is Time.time when SetHeroSickness ran.
    /// </summary>
    private float sickTransitionProgress;
    private float sickTransitionDuration;
    private float sickTargetValue;
    private float sickStartValue;

    private float sickTransitionAmount;
    private float sickStartTime;

    /// <summary>
    /// Distances per FixedUpdate step, since FixedUpdate adds the vector without deltaTime.
    /// walkSpeed is also the arrival tolerance.
    /// </summary>
    public float walkSpeed = 0f;
    public float runSpeed = 0f;
    public float sickWalkSpeed = 0f;

    public bool IsChapterHero
    {
        get { return isChapterHero; }
        set { isChapterHero = value; }
    }

    /// <summary>
    /// The -1 and 1 values are what SetPosition checks to decide whether to flip facing;
    /// Indifferent leaves facing alone.
    /// </summary>
    public enum Direction : int
    {
        Indifferent = 0,
        Left = -1,
        Right = 1,
    }

    /// <summary>
    /// Sickness is saved before the flag is cleared so that the remaining duration is still
    /// written. After this, Update no longer advances a transition.
    /// </summary>
    public void Save()
    {
        SaveRunState();
        SaveSickState();
        isSickTransitioning = false;
    }

    public void SaveRunState()
    {
        PersistentData.SetState(PersistentData.HERO_IS_RUNNING, isRunning ? PersistentData.State.ENABLED : PersistentData.State.DISABLED);
    }

    /// <summary>
    /// Stores the remaining duration rather than the full one, so Start can resume. Example: a 10 s
    /// transition started at Time.time 100 and saved at 104 stores 6, and Start calls
    /// SetHeroSickness(target, 6) from the saved status.
    /// </summary>
    private void SaveSickState()
    {
        PersistentData.SetFloat(PersistentData.HERO_SICK_STATUS, sickStatus);
        if (isSickTransitioning)
        {
            PersistentData.SetInt(PersistentData.HERO_SICK_IS_TRANSITIONING, 1);
            PersistentData.SetFloat(PersistentData.HERO_SICK_TARGET, sickTargetValue);
            PersistentData.SetFloat(PersistentData.HERO_SICK_TRANSITIONING_DURATION, sickTransitionDuration - (Time.time - sickStartTime));
        }
        else
        {
            PersistentData.SetInt(PersistentData.HERO_SICK_IS_TRANSITIONING, 0);
            PersistentData.SetFloat(PersistentData.HERO_SICK_TARGET, sickTargetValue);
            PersistentData.SetFloat(PersistentData.HERO_SICK_TRANSITIONING_DURATION, 0);
        }

        // Also asks HeroAnimation to save its own state.
        anim.Save();
    }

    /// <summary>
    /// Deactivating the object does not return, so the HeroAnimation lookup below still runs even
    /// when the shadow is missing.
    /// </summary>
    void Awake()
    {
        shadow = GameObject.Find("shadow");
        if (!shadow)
        {
            if (Game.DEBUG_BUILD)
                Debug.LogError(GetType() + " - Error: Unable to find the shadow gameobject!");
            gameObject.SetActive(false);
        }

        anim = GetComponent<HeroAnimation>();
        if (!anim)
        {
            if (Game.DEBUG_BUILD)
                Debug.LogError(GetType() + " - Error: Unable to get HeroAnimation component from " + name);
            gameObject.SetActive(false);
        }
    }

    public void OnDestroy()
    {
        if (Game.DEBUG_BUILD)
            Debug.Log(name + ".OnDestroy()");

        anim = null;
        shadow = null;
        shadowAnim = null;
        heroDoneCallback = null;
    }

    /// <summary>
    /// Registers this instance as Game.Hero. It resets target to the current position so that the
    /// first FixedUpdate does not move the hero.
    /// </summary>
    void Start()
    {
        Game.Hero = this;
        if (ConsoleController.Instance)
        {
            ConsoleController.Instance.HeroYPos = transform.position.y;
        }

        target = transform.position;
        //if Hero used for chapterSelect return immediately
        if (isChapterHero)
            return;


        // With a saved transition, sickness resumes toward its target over the remaining time.
        // Otherwise SetHeroSickness(sickStatus, 0) reapplies the value at once. Either call also
        // sets isRunning to false and saves.
        sickStatus = PersistentData.GetFloat(PersistentData.HERO_SICK_STATUS);

        float value = sickStatus;
        float duration = 0f;
        bool isTransitioning = PersistentData.GetInt(PersistentData.HERO_SICK_IS_TRANSITIONING) == 1;
        if (isTransitioning)
        {
            value = PersistentData.GetFloat(PersistentData.HERO_SICK_TARGET);
            duration = PersistentData.GetFloat(PersistentData.HERO_SICK_TRANSITIONING_DURATION);
        }
        SetHeroSickness(value, duration);

        // The texture-map key is prefixed with this object's name, so each hero object keeps its
        // own entry.
        if (PersistentData.HasKey(name + PersistentData.TEXTURE_MAP))
        {
            string textureMapName = PersistentData.GetString(name + PersistentData.TEXTURE_MAP);
            Texture newTextureMap = (Texture)Resources.Load(textureMapName, typeof(Texture));
            SetTextureMap(newTextureMap);
        }

        string clickedObject = PersistentData.GetString(PersistentData.CLICKED_OBJECT);
        PersistentData.State heroHasDestination = PersistentData.GetState(PersistentData.HERO_HAS_SAVED_DESTINATION);
        // Read before the click is replayed, since the "click" command saves running as off.
        bool wasRunning = PersistentData.GetState(PersistentData.HERO_IS_RUNNING) == PersistentData.State.ENABLED;

        // A saved clicked object takes priority over a saved destination and is replayed through
        // the command string.
        if (clickedObject != string.Empty)
        {
            ClickableObject.ExecuteCommands("click = " + clickedObject);

            // Restored here because both SetHeroSickness above and the replayed click leave
            // isRunning false.
            isRunning = wasRunning;
        }
        else if (heroHasDestination == PersistentData.State.ENABLED)
        {
            float heroDestination = PersistentData.GetFloat(PersistentData.HERO_LAST_DESTINATION);
            // SetDestination saves this destination again and clears the clicked-object entry.
            SetDestination(heroDestination);
            isRunning = wasRunning;
        }
    }

    public bool IsSick()
    {
        return isHeroSick;
    }

    /// <summary>
    /// Clamps the target to 0..1. A duration of zero or less applies it at once. Otherwise a
    /// transition starts only if the target differs from the current status; if they are equal,
    /// isSickTransitioning is left as it was.
    /// </summary>
    public void SetHeroSickness(float sickPercent, float duration)
    {
        sickTransitionDuration = duration;
        sickTargetValue = Mathf.Clamp01(sickPercent);
        sickStartValue = sickStatus;

        if (duration <= 0)
        {
            sickStatus = sickTargetValue;
            isSickTransitioning = false;
        }
        else if (sickStatus != sickTargetValue)
        {
            isSickTransitioning = true;
        }
        // Applies the current value, not the target, and lets Update ease it. Example:
        // sickWalkSpeed 0.02, walkSpeed 0.05 and sickStatus 0.5 give Lerp(0.02, 0.05, 0.5) =
        // 0.035; status 1 gives sickWalkSpeed.
        anim.SetHeroSickness(sickStatus);
        curSickWalkSpeed = Mathf.Lerp(sickWalkSpeed, walkSpeed, 1 - sickStatus);

        // Signed, so the transition can raise or lower sickness.
        sickTransitionAmount = sickTargetValue - sickStartValue;
        sickStartTime = Time.time;

        isHeroSick = sickStatus > 0;

        // Making sure hero is not running while sick
        isRunning = false;

        // Persisted at once so a save mid-transition has a start point.
        SaveSickState();
    }

    /// <summary>
    /// Eases sickness linearly. Example: start 0.2, target 0.8, duration 4 s; after 2 s progress is
    /// 0.5, giving 0.5. After 5 s progress is 1.25, giving 0.95, which is clamped to 0.8, and the
    /// transition ends. For a decrease the clamp bounds swap so the minimum stays below the
    /// maximum.
    /// </summary>
    private void CalculateSicknessTransition()
    {
        if (isSickTransitioning)
        {
            // Guards against division by zero when the duration is 0.
            sickTransitionProgress = sickTransitionDuration == 0f ? 1f : (Time.time - sickStartTime) / sickTransitionDuration;
            isSickTransitioning = sickTransitionProgress < 1f;

            sickStatus = Mathf.Clamp(sickStartValue + sickTransitionProgress * sickTransitionAmount,
                                            sickTransitionAmount > 0 ? sickStartValue : sickTargetValue,
                                            sickTransitionAmount > 0 ? sickTargetValue : sickStartValue);

            curSickWalkSpeed = Mathf.Lerp(sickWalkSpeed, walkSpeed, 1 - sickStatus);
            anim.SetHeroSickness(sickStatus);

            isHeroSick = sickStatus > 0;

            if (!isSickTransitioning)
            {
                // Saves only once, when the transition completes.
                SaveSickState();
            }
        }
    }

    /// <summary>
    /// Runs each physics step; if the hero is more than one walk step from the target it moves,
    /// otherwise it counts as arrived.
    /// </summary>
    void FixedUpdate()
    {
        Vector3 v = target - transform.position;

        // The tolerance is one walk step whatever the current speed mode.
        if (v.magnitude > walkSpeed)
        {
            v.Normalize();

            // Sickness overrides running for speed; isRunning still chooses the walk or run
            // animation below.
            if (isHeroSick)
                v = v * curSickWalkSpeed;
            else if (isRunning)
                v = v * runSpeed;
            else
                v = v * walkSpeed;

            //switch from idle, or between walk and run, to the animation matching the current speed mode
            if (anim.GetAnimation() == HeroAnimation.AnimationType.IDLE ||
                (isRunning && (anim.GetAnimation() == HeroAnimation.AnimationType.WALK || anim.GetAnimation() == HeroAnimation.AnimationType.WALK_START)) ||
                (!isRunning && (anim.GetAnimation() == HeroAnimation.AnimationType.RUN || anim.GetAnimation() == HeroAnimation.AnimationType.RUN_START)))
            {
                if (isRunning)
                    anim.SetAnimation(HeroAnimation.AnimationType.RUN);
                else
                    anim.SetAnimation(HeroAnimation.AnimationType.WALK);
            }

            // The hero moves only while a walk or run animation plays, so an interaction or other
            // animation holds it in place.
            if (anim.GetAnimation() == HeroAnimation.AnimationType.WALK ||
                anim.GetAnimation() == HeroAnimation.AnimationType.WALK_START ||
                anim.GetAnimation() == HeroAnimation.AnimationType.RUN ||
                anim.GetAnimation() == HeroAnimation.AnimationType.RUN_START)
            {
                // A positive x scale means facing left: moving right with a positive scale, or
                // left with a negative one, negates it.
                if ((target.x > transform.position.x && transform.localScale.x > 0) ||
                    (target.x < transform.position.x && transform.localScale.x < 0))
                {
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                }

                transform.position += v;
            }
        }
        else
        {
            // Runs only on the step where a walk or run animation is still playing; switching to
            // idle stops it from running again on later steps.
            if (anim.GetAnimation() == HeroAnimation.AnimationType.WALK ||
                anim.GetAnimation() == HeroAnimation.AnimationType.RUN ||
                anim.GetAnimation() == HeroAnimation.AnimationType.WALK_START ||
                anim.GetAnimation() == HeroAnimation.AnimationType.RUN_START)
            {
                anim.SetAnimation(HeroAnimation.AnimationType.IDLE);

                CameraController cc = Camera.main.GetComponent<CameraController>();

                if (cc)
                {
                    cc.SetFollowHeroState();
                }

                if (Game.DEBUG_BUILD)
                    Debug.Log("(" + GetType() + ") - Hero dest reached, calling anything? " + (heroDoneCallback != null));

                if (ConsoleController.Instance)
                {
                    ConsoleController.Instance.HasClickedSelectedObject = false;
                }

                if (heroDoneCallback != null && !isQuitting)
                {
                    if (Game.DEBUG_BUILD)
                        Debug.Log("We have a callback. Calling it");
                    // The camera saves the hero only after the callback, so it records whatever
                    // state the callback produced.
                    heroDoneCallback();

                    if (cc)
                    {
                        cc.SaveHero();
                    }
                }
            }
        }
    }

    public void Quit()
    {
        isQuitting = true;
    }

    /// <summary>
    /// Sickness eases once per frame, while movement runs in FixedUpdate.
    /// </summary>
    void Update()
    {
        CalculateSicknessTransition();
    }

    /// <summary>
    /// Ignored while sick, so a sick hero cannot start running.
    /// </summary>
    public void SetRunning(bool run)
    {
        if (!isHeroSick)
            isRunning = run;
    }

    /// <summary>
    /// Chapter-select movement: nothing is persisted and the hero always walks. If the hero is idle
    /// and already within one walk step, the callback runs at once. Otherwise the target is
    /// accepted only during IDLE, WALK or RUN; in any other animation the request is dropped.
    /// </summary>
    public void SetChapterSelectDestination(float x, HeroDone callback = null)
    {
        if (Game.DEBUG_BUILD)
            Debug.Log("(" + GetType() + ") - SetChapterDestination()");

        isRunning = false;

        if (callback != null && Mathf.Abs(x - transform.position.x) < walkSpeed && anim.GetAnimation() == HeroAnimation.AnimationType.IDLE)
        {
            heroDoneCallback = callback;
            heroDoneCallback();
            return;
        }

        if (anim.GetAnimation() == HeroAnimation.AnimationType.IDLE || anim.GetAnimation() == HeroAnimation.AnimationType.WALK ||
            anim.GetAnimation() == HeroAnimation.AnimationType.RUN)
        {
            heroDoneCallback = callback;
            target = new Vector3(x, transform.position.y, transform.position.z);
        }
        else if (Game.DEBUG_BUILD)
            Debug.Log("This is where stuff gets lost");
    }

    /// <summary>
    /// Get the target vector that the hero has.
    /// </summary>
    /// <returns>The target vector of the hero.</returns>
    public Vector3 GetDestination()
    {
        return target;
    }

    /// <summary>
    /// Applies the run flag before delegating, unless the hero is sick.
    /// </summary>
    public void SetDestination(float x, HeroDone callback, bool run)
    {
        if (isChapterHero)
            return;

        if (!isHeroSick)
            isRunning = run;

        SetDestination(x, callback);
    }

    /// <summary>
    /// Clears the saved clicked object so Start will not replay it. An immediate arrival marks no
    /// saved destination. An accepted target is saved, so Start can resume the walk.
    /// </summary>
    public void SetDestination(float x, HeroDone callback = null)
    {
        if (isChapterHero)
            return;

        PersistentData.SetString(PersistentData.CLICKED_OBJECT, string.Empty);

        if (callback != null && Mathf.Abs(x - transform.position.x) < walkSpeed && anim.GetAnimation() == HeroAnimation.AnimationType.IDLE)
        {
            heroDoneCallback = callback;
            heroDoneCallback();
            PersistentData.SetState(PersistentData.HERO_HAS_SAVED_DESTINATION, PersistentData.State.DISABLED);
            Camera.main.GetComponent<CameraController>().SaveHero();
            return;
        }

        // WALK_START, RUN_START and interaction animations reject the new target and keep the
        // previous one.
        if (anim.GetAnimation() == HeroAnimation.AnimationType.IDLE || anim.GetAnimation() == HeroAnimation.AnimationType.WALK ||
            anim.GetAnimation() == HeroAnimation.AnimationType.RUN)
        {
            heroDoneCallback = callback;
            target = new Vector3(x, transform.position.y, transform.position.z);
            PersistentData.SetState(PersistentData.HERO_HAS_SAVED_DESTINATION, PersistentData.State.ENABLED);
            PersistentData.SetFloat(PersistentData.HERO_LAST_DESTINATION, x);
        }
    }

    /// <summary>
    /// Flips facing when it does not match dir; for example, Left with a negative scale flips to
    /// positive, which faces left.
    /// </summary>
    public void SetPosition(float newPos, float newHeight, Direction dir)
    {
        if ((transform.localScale.x < 0 && dir == Direction.Left) || (transform.localScale.x > 0 && dir == Direction.Right))
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
        SetPosition(newPos, newHeight);
    }

    /// <summary>
    /// Also resets target so the hero does not walk back, stores the height, and reapplies level
    /// colours and footsteps.
    /// </summary>
    public void SetPosition(float newPos, float newHeight)
    {
        var pos = new Vector3(newPos, newHeight, transform.position.z);
        transform.position = pos;
        target = pos;

        PersistentData.SetFloat(PersistentData.PLAYER_HEIGHT, newHeight);
        ReadLevelParameters();
    }

    /// <summary>
    /// Setting the destination to the current x stops further movement when the animation allows
    /// it. ReadLevelParameters then reapplies the colours and footsteps for the current game time.
    /// </summary>
    public void Warp()
    {
        SetDestination(transform.position.x);
        ReadLevelParameters();
    }

    /// <summary>
    /// The callback is stored first because AnimationDone reads it. Most types pass AnimationDone
    /// as the animation's completion callback. TALK and NONE call it at once, and an unlisted type
    /// never calls it.
    /// </summary>
    public void Interact(ClickableWalkTo.InteractionType interactionType, Direction dir, HeroDone callback = null)
    {
        if (Game.DEBUG_BUILD)
            Debug.Log("(" + GetType() + ") - Interact()");

        heroDoneCallback = callback;

        if (dir != Direction.Indifferent)
        {
            SetPosition(transform.position.x, transform.position.y, dir);
        }

        switch (interactionType)
        {
            case ClickableWalkTo.InteractionType.GRAB_LOW:
                anim.SetAnimation(HeroAnimation.AnimationType.PICKUP_LOW, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.EXIT_LOW:
                anim.SetAnimation(HeroAnimation.AnimationType.EXIT_LOW, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.GRAB_DRAWER:
                anim.SetAnimation(HeroAnimation.AnimationType.PICKUP_DRAWER, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.GRAB_CARD:
                {
                    anim.SetAnimation(HeroAnimation.AnimationType.PICKUP_CARD, AnimationDone);
                    break;
                }
            case ClickableWalkTo.InteractionType.GRAB_DOOR_FRONT:
                {
                    anim.SetAnimation(HeroAnimation.AnimationType.PICKUP_MEDIUM_LOW, AnimationDone);
                    break;
                }
            case ClickableWalkTo.InteractionType.GRAB_HAND_LEVEL:
                anim.SetAnimation(HeroAnimation.AnimationType.PICKUP_MEDIUM, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.GRAB_HIGH:
                anim.SetAnimation(HeroAnimation.AnimationType.PICKUP_HIGH, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.LOOK_LOW:
                anim.SetAnimation(HeroAnimation.AnimationType.LOOK_LOW, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.LOOK_HAND_LEVEL:
                anim.SetAnimation(HeroAnimation.AnimationType.LOOK_MEDIUM, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.LOOK_HIGH:
                anim.SetAnimation(HeroAnimation.AnimationType.LOOK_HIGH, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.TALK:
                anim.SetAnimation(HeroAnimation.AnimationType.TALK);
                AnimationDone();
                break;

            case ClickableWalkTo.InteractionType.NONE:
                AnimationDone();
                break;

            case ClickableWalkTo.InteractionType.INTERACT_LOW:
                anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_LOW, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.INTERACT_DRAWER:
                anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_DRAWER, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.INTERACT_CARD:
                {
                    anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_CARD, AnimationDone);
                    break;
                }
            case ClickableWalkTo.InteractionType.INTERACT_DOOR_FRONT:
                {
                    anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_MEDIUM_LOW, AnimationDone);
                    break;
                }
            case ClickableWalkTo.InteractionType.INTERACT_HAND_LEVEL:
                anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_MEDIUM, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.INTERACT_HIGH:
                anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_HIGH, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.INTERACT_KATANA:
                anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_KATANA, AnimationDone);
                break;

            case ClickableWalkTo.InteractionType.INTERACT_CHAINSAW:
                anim.SetAnimation(HeroAnimation.AnimationType.INTERACT_CHAINSAW, AnimationDone);
                break;

            default:
                if (Game.DEBUG_BUILD)
                    Debug.LogError("Error: this type of pickup animation is not set for hero!");
                break;
        }
    }

    /// <summary>
    /// Only a talking hero returns to idle; any other animation is left playing.
    /// </summary>
    public void StopTalking()
    {
        if (anim.GetAnimation() == HeroAnimation.AnimationType.TALK)
        {
            anim.SetAnimation(HeroAnimation.AnimationType.IDLE);
        }
    }

    /// <summary>
    /// The four lay-down and crouch clips are not interrupted, but target is always reset, so the
    /// hero stops moving.
    /// </summary>
    public void Stop()
    {
        if (!GetComponent<Animation>().IsPlaying("joeLayDown") && !GetComponent<Animation>().IsPlaying("joeLayDownStandUp")
            && !GetComponent<Animation>().IsPlaying("joeCrouching") && !GetComponent<Animation>().IsPlaying("joeCrouchingReturn"))
            anim.SetAnimation(HeroAnimation.AnimationType.IDLE);
        target = transform.position;
    }

    /// <summary>
    /// Clears the saved destination before the callback, so a save made during it will not resume
    /// the walk. Then the camera saves the hero.
    /// </summary>
    public void AnimationDone()
    {
        if (Game.DEBUG_BUILD)
            Debug.Log("(" + GetType() + ") - AnimationDone() with callback " + heroDoneCallback);

        if (ConsoleController.Instance)
        {
            ConsoleController.Instance.HasClickedSelectedObject = false;
        }

        if (heroDoneCallback != null)
        {
            PersistentData.SetState(PersistentData.HERO_HAS_SAVED_DESTINATION, PersistentData.State.DISABLED);
            heroDoneCallback();

            Camera.main.GetComponent<CameraController>().SaveHero();
        }
    }

    /// <summary>
    /// Stores the texture name under a key prefixed with this object's name, so Start can reload it
    /// by name through Resources.Load. The texture is set on the shared material returned by
    /// Resources.Load, so every renderer using that material changes.
    /// </summary>
    public void SetTextureMap(Texture textureToSet)
    {
        PersistentData.SetString(name + PersistentData.TEXTURE_MAP, textureToSet.name);

        Material m = (Material)Resources.Load("joeTextureMap", typeof(Material));

        if (m != null)
        {
            m.mainTexture = textureToSet;
        }
        else if (Game.DEBUG_BUILD)
            Debug.LogError("no material to set");
    }

    /// <summary>
    /// Tints sharedMaterial, so other objects sharing those materials change too. The child named
    /// "shadow" is skipped. The footstep clip and shadow colour then come from LevelParameters on
    /// the object named "level", chosen by the WarpController game time.
    /// </summary>
    void ReadLevelParameters()
    {
        if (PersistentData.HasColor("hero"))
        {
            Color selectedColor = PersistentData.GetColor("hero");

            //color for the part with material attached to itself
            if (GetComponent<Renderer>())
            {
                GetComponent<Renderer>().sharedMaterial.color = selectedColor;
            }

            //color for the part with materials in the childrens
            foreach (Renderer ren in GetComponentsInChildren(typeof(Renderer)))
            {
                //don't change the color of the shadow
                if (ren.name != "shadow")
                {
                    ren.sharedMaterial.color = selectedColor;
                }
            }
        }

        GameObject level = GameObject.Find("level");

        if (level != null)
        {
            LevelParameters levelParameters = level.GetComponent<LevelParameters>();
            if (levelParameters != null)
            {
                if (Camera.main.GetComponent<WarpController>().GetGameTime() == WarpController.GameTime.PAST)
                {
                    if (levelParameters.footstepPast != null)
                    {
                        anim.SetFootstepClip(levelParameters.footstepPast);
                    }

                    // Shadow RGB comes from the colour field, but alpha comes from the separate
                    // float. Renderer.material gives the shadow its own material instance.
                    shadow.GetComponent<Renderer>().material.color = new Color(levelParameters.heroShadowPastColor.r, levelParameters.heroShadowPastColor.g,
                                                                                levelParameters.heroShadowPastColor.b, levelParameters.heroShadowPast);
                }
                else
                {
                    if (levelParameters.footstepFuture != null)
                    {
                        anim.SetFootstepClip(levelParameters.footstepFuture);
                    }

                    shadow.GetComponent<Renderer>().material.color = new Color(levelParameters.heroShadowFutureColor.r, levelParameters.heroShadowFutureColor.g,
                                                                                levelParameters.heroShadowFutureColor.b, levelParameters.heroShadowFuture);
                }
            }
            else
            {
                if (Game.DEBUG_BUILD)
                    Debug.Log("LevelParameters not found on root object 'level'. You should add it.");
            }
        }
    }
}
