    /*
     * Controls the player. Movement and the ground check run in the physics step, while button
     * presses in Update start jumps, a float, attacks and three paid specials. Abilities depend on
     * flags in the shared GameController.gameVariables and are paid from its numOfDiamonds count.
     * Attacks set the Attacking animator bool and open a canImpact window. OnTriggerEnter2D turns
     * a touch with an Enemy during that window into one hit. LoseCoins takes diamonds and briefly
     * retags the player as HitPlayer.
     */
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class PlayerController: MonoBehaviour
    {
        public GameObject fireBall, fireball2, thunder, diamond;
        public float playerSpeed, jumpForce;
        public CircleCollider2D cc;
        public Transform diamonSpawn, flytran, fireSpawn, groundCheck;
        public float groundCheckRadius;
        public bool isOnGround, canFloat, canDoubleJump, canImpact;
        public LayerMask whatIsGround;
        public Transform attackSpawn;
        public GameObject hitAnim, hitAnimMetal, messageBox;
        public bool facingLeft = false;
        public Animator anim;
        public AudioSource audio1, audio2, audio3;
        public AudioClip grwol;
        /// <summary>
        /// Horizontal axis value sampled in FixedUpdate and used by Move as a speed factor.
        /// </summary>
        private float moving;
        Rigidbody2D rigidBody;
        public Text indText;
        void OnEnable()
        {
            rigidBody = GetComponent < Rigidbody2D > ();
            // Clearing drag here stops a float from Special2 carrying over when the object is
            // re-enabled.
            rigidBody.drag = 0;
        }
        void OnDisable()
        {
            rigidBody.velocity = Vector2.zero;
        }
        /// <summary>
        /// Clears the walk and jump animation flags and stops the body outright.
        /// </summary>
        public void ResetAnims()
        {
            anim.SetBool("Walking", false);
            anim.SetBool("Jumping", false);
            rigidBody.velocity = new Vector2(0, 0);
        }
        void FixedUpdate()
        {
            moving = Input.GetAxis("Horizontal");
            Move();
            // The ground check runs after Move, so isOnGround for Update reflects the latest
            // physics step.
            isOnGround = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsGround);
            anim.SetBool("Jumping", !isOnGround);
        }
        //For Jumping
        void Update()
        {
            if (Input.GetButtonDown("Jump"))
            {
                // A jump from the ground re-arms the double jump. In the air, a second jump needs
                // canDoubleJump, haveLucaSoul and at least one diamond, and it costs that diamond.
                if (isOnGround)
                {
                    anim.SetBool("DoubleJumping", false);
                    canDoubleJump = true;
                    Jump();
                }
                else
                {
                    if (canDoubleJump && GameController.gameVariables.haveLucaSoul && GameController.gameVariables.numOfDiamonds >= 1)
                    {
                        GameController.gameVariables.numOfDiamonds--;   
                        canDoubleJump = false;
                        // Zeroing vertical velocity first gives the double jump the same lift
                        // whether the player is rising or falling. Falling at -5 or rising at 3
                        // both start from 0 before the force is applied.
                        rigidBody.velocity = new Vector2(rigidBody.velocity.x, 0);
                        anim.SetBool("DoubleJumping", true);
                        Jump();
                    }
                }
            }
            if (Input.GetButtonDown("Special2"))
            {
                // A float costs one diamond per press while airborne with havePipSoul. Drag 10
                // slows the fall, while horizontal speed is still set directly in Move.
                if (!isOnGround && GameController.gameVariables.havePipSoul && GameController.gameVariables.numOfDiamonds >= 1)
                {
                    GameController.gameVariables.numOfDiamonds--;
                    rigidBody.drag = 10;
                }
                
            }
            // Releasing the button always clears the drag, whether or not a float started.
            if (Input.GetButtonUp("Special2"))
            {
                GetComponent < Rigidbody2D > ().drag = 0;
            }
            // The Attacking bool doubles as a lock: it is set here and cleared only by the attack
            // coroutine, so no new attack starts mid-swing.
            if (Input.GetButtonDown("Attack") && !anim.GetBool("Attacking"))
            {
                anim.SetBool("Attacking", true);
                StartCoroutine(Attack());
            }
            // The fireball special needs haveIgorAwake and costs 3 diamonds; the thunder special
            // below needs haveBalthazarPow and costs 10.
            if (Input.GetButtonDown("Special") && !anim.GetBool("Attacking") && GameController.gameVariables.haveIgorAwake && GameController.gameVariables.numOfDiamonds >= 3)
            {
                GameController.gameVariables.numOfDiamonds-=3;
                anim.SetBool("Attacking", true);
                StartCoroutine(Attack2());

            }
            if (Input.GetButtonDown("Special3") && !anim.GetBool("Attacking") && GameController.gameVariables.haveBalthazarPow && GameController.gameVariables.numOfDiamonds >= 10)
            {
                GameController.gameVariables.numOfDiamonds-=10;
                anim.SetBool("Attacking", true);
                StartCoroutine(Attack3());
            }
        }
        //Jump
        void Jump()
        {
            // Clearing isOnGround at once makes a second press before the next physics step count
            // as a double jump.
            isOnGround = false;
            audio2.Play();
            rigidBody.AddForce(new Vector2(0, jumpForce));
        }
        //Walking left-right
        void Move()
        {
            // Horizontal speed is set directly rather than by force. An axis of 0.5 with
            // playerSpeed 4 gives 2 units/s, and the vertical velocity is kept.
            rigidBody.velocity = new Vector2(moving * playerSpeed, rigidBody.velocity.y);
            if (Input.GetAxis("Horizontal") > 0)
            {
                if (isOnGround)
                    anim.SetBool("Walking", true);
                else
                    anim.SetBool("Walking", false);
                if (!audio1.isPlaying && isOnGround)
                    audio1.Play();
                
                // Flips only when the input points opposite to the current facing, so holding a
                // direction does not flip every frame.
                if (facingLeft)
                    Flip();
            }
            if (Input.GetAxis("Horizontal") < 0)
            {
                if (isOnGround)
                    anim.SetBool("Walking", true);
                else
                    anim.SetBool("Walking", false);
                if (!audio1.isPlaying && isOnGround)
                    audio1.Play();
                
                if (!facingLeft)
                    Flip();
            }
            if (Input.GetAxis("Horizontal") == 0)
            {
                anim.SetBool("Walking", false);
            }
        }

        /// <summary>
        /// Mirrors the player by negating its x scale. The indicator text's x scale is negated as
        /// well, and its y and z are rewritten as 0.01 and 1.
        /// </summary>
        void Flip()
        {
            facingLeft = !facingLeft;
            Vector3 scale = transform.localScale;
            scale.x *= -1;
            Vector3 indScale = indText.GetComponent<RectTransform>().localScale;
            indScale.x *= -1;
            transform.localScale = scale;
            indText.GetComponent<RectTransform>().localScale = new Vector3(indScale.x,0.01f,1f);
        }
        //Attack animations
        IEnumerator Attack()
        {
            audio3.Play();
            // Hits can land only during the 0.438 s in which canImpact is true.
            canImpact = true;
            yield return new WaitForSeconds(0.438f);
            anim.SetBool("Attacking", false);
            canImpact = false;
        }
        IEnumerator Attack2()
        {
            audio3.Play();
            canImpact = true;
            yield return new WaitForSeconds(0.138f);
            // The fireball spawns 0.138 s into the swing, with a separate prefab for each facing.
            if (facingLeft)
                Instantiate(fireBall, fireSpawn.position, Quaternion.identity);
            else
                Instantiate(fireball2, fireSpawn.position, Quaternion.identity);
            anim.SetBool("Attacking", false);
            canImpact = false;
        }
        IEnumerator Attack3()
        {
            audio3.Play();
            canImpact = true;
            // Turns the thunder object on; this coroutine does not turn it off.
            thunder.SetActive(true);
            yield return new WaitForSeconds(0.438f);
            anim.SetBool("Attacking", false);
            canImpact = false;
        }
        //Hit -- Trigegers for hits
        void OnTriggerEnter2D(Collider2D obj)
        {
            Vector2 forceApply;
            if (obj.tag == "Enemy" && canImpact)
            {
                // canImpact is cleared on the first Enemy touched, so one swing hits at most one
                // target.
                canImpact = false;
                if (obj.name == "MetalBox" || obj.name == "Box" || obj.name.Contains("Nightmare"))
                {
                    if (!facingLeft)
                    {
                        if (obj.name == "Box")
                        {
                            // The Box is knocked away from the player: (0.4, 1) times 170 gives a
                            // force of (68, 170) plus torque 100, and the signs of x and torque
                            // flip when facing left.
                            forceApply = new Vector2(0.4f, 1f);
                            obj.SendMessage("GotHit", SendMessageOptions.DontRequireReceiver);
                            Instantiate(hitAnim, attackSpawn.position, attackSpawn.rotation);
                            obj.GetComponent<Rigidbody2D>().AddForce(forceApply * 170f);
                            obj.GetComponent<Rigidbody2D>().AddTorque(100f);
                        }

                        if (obj.name.Contains("Nightmare"))
                        {
                            // Nightmares get true when the player faces right and false when it
                            // faces left.
                            obj.SendMessage("GotHit", true, SendMessageOptions.DontRequireReceiver);
                            Instantiate(hitAnim, attackSpawn.position, attackSpawn.rotation);
                        }

                        if (obj.name == "MetalBox")
                        {
                            obj.SendMessage("GotHit", SendMessageOptions.DontRequireReceiver);
                            // A MetalBox only gets the metal hit effect and no force.
                            Instantiate(hitAnimMetal, attackSpawn.position, attackSpawn.rotation);
                        }
                    }
                    else
                    {
                        if (obj.name == "Box")
                        {
                            forceApply = new Vector2(-0.4f, 1f);
                            obj.SendMessage("GotHit", SendMessageOptions.DontRequireReceiver);
                            Instantiate(hitAnim, attackSpawn.position, attackSpawn.rotation);
                            obj.GetComponent<Rigidbody2D>().AddForce(forceApply * 170f);
                            obj.GetComponent<Rigidbody2D>().AddTorque(-100f);
                        }

                        if (obj.name.Contains("Nightmare"))
                        {
                            obj.SendMessage("GotHit", false, SendMessageOptions.DontRequireReceiver);
                            Instantiate(hitAnim, attackSpawn.position, attackSpawn.rotation);
                        }

                        if (obj.name == "MetalBox")
                        {
                            obj.SendMessage("GotHit", SendMessageOptions.DontRequireReceiver);
                            Instantiate(hitAnimMetal, attackSpawn.position, attackSpawn.rotation);
                        }
                    }
                }
            }
        }
        void TakeDamage() //Playert Take Damage
        {
            Instantiate(GameController.gameVariables.playerDeathAnim, transform.position, transform.rotation);
            isOnGround = false;
            rigidBody.velocity = new Vector2(0f, 0f);
            // After the death effect spawns, the player is stopped and pushed up with the jump
            // force.
            rigidBody.AddForce(new Vector2(0, jumpForce));
        }
        void LoseCoins(int number)
        {
            // Only a player still tagged Player loses diamonds. The 0.25 s HitPlayer tag makes
            // repeated calls in that window do nothing. With number 3, the count drops by 3 and 3
            // diamond pickups spawn.
            if (gameObject.tag == "Player")
            {
                string tag = gameObject.tag;
                gameObject.tag = "HitPlayer";
                GameController.gameVariables.numOfDiamonds -= number;
                for (int a = 0; a < number; a++)
                {
                    Instantiate(diamond, diamonSpawn.position, Quaternion.identity);
                }
                StartCoroutine(recoverTag(tag));
            }
        }
        IEnumerator recoverTag(string tag)
        {
            yield return new WaitForSeconds(0.25f);
            gameObject.tag = tag;
        }
        public void ShowMessageAngry()
        {
            messageBox.SetActive(true);
            // The clip plays at the world origin rather than at the player.
            AudioSource.PlayClipAtPoint(grwol, new Vector3(0, 0, 0));
            StartCoroutine(HideMessage());
        }
        public IEnumerator PlayMessageSFX()
        {
            // Plays the same clip as ShowMessageAngry after a 0.15 s delay.
            yield return new WaitForSeconds(0.15f);
            AudioSource.PlayClipAtPoint(grwol, new Vector3(0, 0, 0));
        }
        public IEnumerator HideMessage()
        {
            yield return new WaitForSeconds(1.5f);
            // The box stays up 1.5 s, then its WindowOut animation gets 0.2 s before the box is
            // turned off.
            messageBox.GetComponent<Animator>().SetTrigger("WindowOut");
            yield return new WaitForSeconds(.2f);
            messageBox.SetActive(false);
        }

        public void AdjDiamonds()
        {
            GameController.gameVariables.numOfDiamonds += 1;
            // Adds one diamond and caps the total at 100, so 100 becomes 101 and then 100 again.
            if (GameController.gameVariables.numOfDiamonds > 100)
            {
                GameController.gameVariables.numOfDiamonds = 100;
            }
        }
    }
