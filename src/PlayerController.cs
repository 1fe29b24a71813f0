using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Behaviour is driven by FSM: each State value runs as a coroutine of the same name until
/// nextState changes.
/// </summary>
public class PlayerController : MonoBehaviour
{
    //VARIABLES!
    //Jump..
    public float jumpPower;
    public float jumpTime;
    private float currentJumpTime;
    [Range(0f, 1f)]
    public float jumpDirection;

    //Turning..
    public float turnSpeed;

    //Bouncing..
    public float bouncePower;

    //Character..
    public Transform critterParent;

    //Sparks..
    public ParticleSystem electricity;
    public ParticleSystem smoke;
    public ParticleSystem twinkle;

    //Electrocuted..
    public Color electrocuteBurnColour;
    public float electrocuteFallSpeed;
    public float electrocuteFallTime;

    //Blast OFF!!..
    public float deathSpinSpeed;
    public float blastOffStartPos;
    public float blastOffEndPos;
    public float blastOffFallTime;
    public float blastOffDelayTime;
    [Range(0f, 1f)]
    public float blastOffScale;


    //Flag..
    private bool bouncing;

    //Death..
    private ObstacleType deathType;
    private Obstacle deathObstacle;
    private Vector2 startPos;

    //Critter..
    private GameObject character;
    private CritterAttributes attributes;
    private Animator animator;
    private Animator critterAnimator;
    private new Collider2D collider;
    private AudioSource audioSource;

    //Animation Hashes..
    private int jumpHash;
    private int leftHash;
    private int rightHash;
    private int upHash;
    private int downHash;


    //GAMEPLAY!
    //Jump..
    [HideInInspector]
    public bool facingRight = true;

    //Velocity..
    [HideInInspector]
    public new Rigidbody2D rigidbody;

    //STATES!
    /// <summary>
    /// The PlayerController States that control the players behaviours.
    /// </summary>
    public enum State
    {
        Inactive,
        Idle,
        Jumping,
        GameOver,
        Paused
    }

    //Get Current State..
    /// <summary>
    /// Holds the current State inside of the PlayerController.cs
    /// </summary>
    public State currentState
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds the next State inside of the PlayerController.cs
    /// </summary>
    [HideInInspector]
    public State nextState;


    // EVENT DELEGATES!
    /// <summary>
    /// A delegate for reciving messages about the Players Jump event.
    /// </summary>
    /// <param name="position"></param>
    public delegate void PositionEvent(Vector3 position);
    /// <summary>
    /// A delegate for recieving player event messages.
    /// </summary>
    public delegate void PlayerEvent();

    /// <summary>
    /// An event that is triggered when the player jumps
    /// </summary>
    public static event PositionEvent e_Jump;
    /// <summary>
    /// An event that is triggered when the player bounces
    /// </summary>
    public static event PlayerEvent e_bounce;
    /// <summary>
    /// An event that is triggered when the player collides with an obstacle that will result in fatal damage.
    /// </summary>
    public static event PlayerEvent e_fatalHit;
    /// <summary>
    /// An event that is triggered when the player has finished the death animation.
    /// </summary>
    public static event PlayerEvent e_deathAnimFinish;



    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        collider = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        jumpHash = Animator.StringToHash("Jumping");
        leftHash = Animator.StringToHash("SquishLeft");
        rightHash = Animator.StringToHash("SquishRight");
        upHash = Animator.StringToHash("SquishUp");
        downHash = Animator.StringToHash("SquishDown");

        // ResetPosition returns the player to this point.
        startPos = transform.position;

        StartCoroutine(FSM());
    }

    void Update()
    {
        if (currentState != State.GameOver)
        {
            // Turns toward a yaw of 140 or 220 degrees at turnSpeed degrees per second. It is
            // frozen during GameOver so the death animations own the rotation.
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(0, facingRight ? 140f : 220f, 0), turnSpeed * Time.deltaTime);
        }
    }

    void FixedUpdate()
    {
        if (currentState == State.Jumping)
        {
            // The force tapers linearly to zero over jumpTime. For example, with jumpTime 0.5, the
            // force is halved at 0.25s. Past jumpTime the Lerp clamps to zero.
            rigidbody.AddForce(Vector2.Lerp(GetJumpVector(), Vector2.zero, currentJumpTime / jumpTime));
            currentJumpTime += Time.fixedDeltaTime;
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        Obstacle obstacle = col.gameObject.GetComponent<Obstacle>();

        // While bouncing is set, further hits, fatal ones included, are ignored.
        if (obstacle != null && currentState != State.GameOver && currentState != State.Inactive && bouncing == false)
        {
            switch (obstacle.type)
            {
                case ObstacleType.balloon:
                    SFX.instance.balloon.Play();
                    break;

                case ObstacleType.whiteCloud:
                    SFX.instance.cloud.Play();
                    break;
            }

            if (obstacle.bouncy == false)
            {

                // Stored for GameOver, which picks the death animation from the type. The state
                // only changes when FSM next reads nextState.
                deathType = obstacle.type;
                deathObstacle = obstacle;

                if (e_fatalHit != null)
                {
                    e_fatalHit();
                }

                nextState = State.GameOver;
            }
            //Ok Player! Bounce!
            else
            {
                // A fatal hit already recorded this frame takes priority over a bounce.
                if (nextState != State.GameOver)
                {
                    
                    Direction bounceDirection;
                    // A normal within 60 degrees of straight up (dot at least 0.5) is a landing on
                    // top. Within 60 degrees of horizontal is a side hit, and anything else is a
                    // hit from below.
                    float dot = Vector2.Dot(Vector2.up, col.contacts[0].normal);

                    if (dot >= 0.5f)
                    {
                        bounceDirection = Direction.up;
                    }
                    else if (dot < 0.5f && dot > -0.5f)
                    {
                        if (transform.position.x > col.transform.position.x)
                        {
                            bounceDirection = Direction.right;
                        }
                        else
                        {
                            bounceDirection = Direction.left;
                        }
                    }
                    else
                    {
                        bounceDirection = Direction.down;
                    }

                    Bounce(bounceDirection);
                    obstacle.Bounce();
                }
            }
        }
    }

    /// <summary>
    /// Calculates the appropriate bounce force depending on the direction passed through.
    /// </summary>
    /// <param name="bounceDirection"></param>
    public void Bounce(Direction bounceDirection)
    {
        //SURELY IF IM BOUNCING I SHOULD SET THE BOUNCING FLAG...YA THINK?
        bouncing = true;
        // A side bounce reverses the facing so the next jump heads away from the obstacle.
        if (bounceDirection == Direction.right || bounceDirection == Direction.left)
        {
            facingRight = !facingRight;
        }
        //I WANNA BE IDLE NEXT WHEN I GET BACK, RIGHT!?
        nextState = State.Idle;

        //HERE I AM UPDATING THE CORRECT BOUNCE VELOCITY BASED ON THE DIRECTION OF COLLIDER :D
        Vector2 bounceVelocity = Vector2.zero;
        switch (bounceDirection)
        {
            case Direction.up:
                animator.SetTrigger(downHash);
                bounceVelocity = new Vector2(rigidbody.velocity.x, bouncePower);
                break;

            case Direction.right:
                animator.SetTrigger(leftHash);
                // Side bounces use a fixed upward speed of 5 instead of keeping the current
                // vertical speed.
                bounceVelocity = new Vector2(bouncePower, 5);
                break;

            case Direction.down:
                animator.SetTrigger(upHash);
                bounceVelocity = new Vector2(rigidbody.velocity.x, -bouncePower);
                break;

            case Direction.left:
                animator.SetTrigger(rightHash);
                bounceVelocity = new Vector2(-bouncePower, 5);
                break;
        }

        StartCoroutine(BounceDelay(bounceVelocity));
    }

    //Added in an actual frame wait to make the bounce consistent each time without fail :P
    private IEnumerator BounceDelay(Vector2 forceDirection)
    {
        yield return null; //This waits for the end of the current frame.
        // Applied one frame after the collision, replacing whatever velocity the physics response
        // left.
        rigidbody.velocity = forceDirection;

        if (e_bounce != null)
        {
            e_bounce();
        }

        yield return new WaitForSeconds(0.05f); //Nice pause before we start bouncing again
        // For 0.05s after the bounce, collisions are ignored and Idle will not start a jump.
        bouncing = false;
    }

    /// <summary>
    /// Resets the player back to its starting position that was created upon the Start() method invocation.
    /// </summary>
    public void ResetPosition()
    {
        transform.position = startPos;
        // Blast-off shrinks the player to zero, so the scale is restored here.
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sets the current displayed Critter in the scene to the new GameObject
    /// </summary>
    /// <param name="newCharacter"></param>
    public void SetCharacter(GameObject newCharacter)
    {
        if (character != null)
        {
            // The previous critter is destroyed before its replacement is made. The prefab must
            // carry CritterAttributes.
            Destroy(character);
        }
        character = Instantiate(newCharacter);
        character.transform.SetParent(critterParent);
        character.transform.localScale = Vector3.one;
        character.transform.localPosition = Vector3.zero;
        character.transform.localEulerAngles = Vector3.zero;

        critterAnimator = character.GetComponent<Animator>();
        attributes = character.GetComponent<CritterAttributes>();
        attributes.EnableDuringGameplay(true);
    }

    private Vector2 GetJumpVector()
    {
        // jumpDirection 0 jumps straight up and 1 jumps fully sideways. Normalising keeps the
        // length at jumpPower; for example, 0.5 gives about (0.71, 0.71) times jumpPower.
        return Vector2.Lerp(Vector2.up, facingRight ? Vector2.right : Vector2.left, jumpDirection).normalized * jumpPower;
    }


    //STATE MACHINE AND SUB METHODS!
    private IEnumerator FSM()
    {
        while (true)
        {
            currentState = nextState;
            // Starts the coroutine by name, so every State value needs an IEnumerator method
            // spelled exactly the same.
            yield return StartCoroutine(currentState.ToString());
        }
    }

    private IEnumerator Inactive()
    {
        // Kinematic and without a collider, the player neither falls nor gets hit until activated.
        rigidbody.isKinematic = true;
        collider.enabled = false;
        if (attributes != null)
        {
            attributes.DefaultTint();
        }

        while (nextState == State.Inactive)
        {
            //Wait Until you become Active
            yield return null;
        }

        rigidbody.isKinematic = false;
        collider.enabled = true;
    }

    private IEnumerator Idle()
    {
        rigidbody.isKinematic = false;
        while (nextState == State.Idle)
        {
            if (UI.jumpTrigger && !bouncing)
            {
                // No yield on this path, so Jumping starts in the same frame as the input.
                nextState = State.Jumping;
            }
            else
            {
                yield return null;
            }
        }
    }

    private IEnumerator Jumping()
    {
        if (e_Jump != null)
        {
            e_Jump(transform.position);
        }

        if (critterAnimator != null)
        {
            critterAnimator.SetTrigger(jumpHash);
        }

        audioSource.Play();
        animator.SetTrigger(jumpHash);
        // Zeroing the velocity keeps a jump from being added to an ongoing fall.
        rigidbody.velocity = Vector2.zero;
        currentJumpTime = 0f;

        while (nextState == State.Jumping)
        {
            // Holding the mouse button extends the jump up to jumpTime. A fatal hit also ends the
            // loop by setting nextState.
            if (Input.GetMouseButton(0) == false || currentJumpTime >= jumpTime)
            {
                nextState = State.Idle;
            }
            else
            {
                yield return null;
            }
        }

        // Facing flips after every jump, so successive jumps alternate direction.
        facingRight = !facingRight;
        animator.SetBool(jumpHash, false);
    }

    private IEnumerator GameOver()
    {
        // Kinematic during death so the scripted motion is not fought by gravity or collisions.
        rigidbody.isKinematic = true;

        switch (deathType)
        {
            case ObstacleType.cloud:
                yield return StartCoroutine(ElectrocuteRoutine());
                break;

            case ObstacleType.plane:
                if (deathObstacle != null)
                {
                    // Parenting the player to the plane makes it carry the player off.
                    deathObstacle.AddDetachObject(transform);
                    yield return new WaitForSeconds(2f); //HARDCODED BUT STOPS THE PLANE ANIM BEING INTERUPPTED YE KNOW BY DEATH FINISHING! :P
                }
                break;

            case ObstacleType.rocket:
                if (deathObstacle != null)
                {
                    yield return StartCoroutine(BlastOffRoutine());
                }
                break;
        }

        if (e_deathAnimFinish != null)
        {
            e_deathAnimFinish();
        }

        // Waits until outside code moves the player out of GameOver.
        while (nextState == State.GameOver)
        {
            yield return null;
        }
        rigidbody.isKinematic = false;
    }

    private IEnumerator ElectrocuteRoutine()
    {
        collider.enabled = false;

        if (electricity != null)
        {
            electricity.Play();
        }
        if (smoke != null)
        {
            smoke.Play();
        }

        if (attributes != null)
        {
            attributes.Tint(electrocuteBurnColour);
        }

        SFX.instance.electricity.Play();
        // The length of the spark effect sets how long the buzz plays; with no effect it stops
        // at once.
        yield return new WaitForSeconds(electricity != null ? electricity.duration : 0f);
        SFX.instance.electricity.Stop();

        float timer = 0f;

        while (timer <= electrocuteFallTime)
        {
            // Falls at electrocuteFallSpeed units per second. For example, speed 3 over a fall
            // time of 2 drops about 6 units.
            rigidbody.MovePosition(transform.position + (Vector3.down * electrocuteFallSpeed) * Time.deltaTime);
            transform.rotation *= Quaternion.Euler(deathSpinSpeed * Time.deltaTime, 0f, 0f);
            timer += Time.deltaTime;
            yield return null;
        }

        if (electricity != null)
        {
            electricity.Stop();
            electricity.Clear();
        }
        if (smoke != null)
        {
            smoke.Stop();
            smoke.Clear();
        }

        collider.enabled = true;
    }

    private IEnumerator BlastOffRoutine()
    {
        //DetachObject..
        deathObstacle.AddDetachObject(transform);
        yield return new WaitForSeconds(blastOffDelayTime);
        if (deathObstacle != null)
        {
            deathObstacle.DetachObject();
        }
        float timer = 0f;

        // Starts 1 unit above the top of the orthographic camera view, at z 5.
        Vector3 startPos = new Vector3(transform.position.x, Camera.main.transform.position.y + (Camera.main.orthographicSize + 1f), 5f);
        Vector3 endPos = new Vector3(transform.position.x, Camera.main.transform.position.y + blastOffEndPos, 5f);

        while (timer < blastOffFallTime)
        {
            transform.position = Vector3.Lerp(startPos, endPos, timer / blastOffFallTime);
            // Shrinks from blastOffScale to nothing over the fall, so the player vanishes as it
            // reaches endPos.
            transform.localScale = Vector3.Lerp(Vector3.one * blastOffScale, Vector3.zero, timer / blastOffFallTime);
            transform.rotation *= Quaternion.Euler(0f, 0f, deathSpinSpeed * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }

        transform.localScale = Vector3.zero;

        if (twinkle != null)
        {
            twinkle.Play();
            yield return new WaitForSeconds(twinkle.duration);
            twinkle.Stop();
        }
    }

    private IEnumerator Paused()
    {
        // Captures the velocity on entering the pause and puts it back when the pause ends.
        Vector2 velocity = rigidbody.velocity;
        while (nextState == State.Paused)
        {
            yield return null;
        }
        rigidbody.velocity = velocity;
    }
}
