/*
 * Drives one fighter in a two-player pushing match. Impulses along MoveVector3 push it toward the
 * opponent. Trigger and collision callbacks report losses, raise push power and drive the Move and
 * Push animations, and four timed element skills change its physics. Start records the starting
 * position, scale, direction and lose zone so RevertPlayerStartParam can restore them between
 * rounds, and it subscribes to the static PushUIButton event that OnDestroy removes. The IsActive
 * setter must run before any skill, because it fetches the PlayerPartsController and saves the
 * sprites that ShowSkillEnumerator puts back.
 */
using System.Collections;
using UnityEngine;
namespace Game
{
    public class Player : MonoBehaviour
    {

        /// <summary>
        /// Backing flag for IsActive; AddPushForce does nothing while it is false.
        /// </summary>
        private bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                // myPartsController is assigned only here, so IsActive must be set before
                // ShowSkillEnumerator runs.
                myPartsController = GetComponent<PlayerPartsController>();

                // Saves the sprite each part currently shows, in part point order;
                // ShowSkillEnumerator restores these after a skill, so setting IsActive again
                // after a customization change refreshes what gets restored.
                for (int i = 0; i < myPartsController.AllPartsPoints.Count; i++)
                {
                    PlayerPartPoint playerPartPoint = myPartsController.AllPartsPoints[i];
                    MySprites[i] = playerPartPoint.PreviewPartSprite.sprite;
                }
            }
        }
        /// <summary>
        /// Impulse multiplier for AddPushForce; OnTriggerEnter2D replaces it with TouchPushPower,
        /// and RevertPlayerStartParam does not set it back.
        /// </summary>
        public float PushPower = 2;
        public float TouchPushPower = 6;
        public bool ItsBot;
        public int PlayerIndex;
        /// <summary>
        /// Push direction; Water and Wind flip its x sign when mirroring the fighters, and Start's
        /// copy restores it.
        /// </summary>
        public Vector3 MoveVector3;
        /// <summary>
        /// Mirroring swaps this with the opponent's zone; OnTriggerEnter2D tests only the tag, not
        /// this field.
        /// </summary>
        public Collider2D PlayerLoseZone;
        [Space(10)]
        public UnityEngine.UI.InputField NameLable;

        private Rigidbody2D rb;

        /// <summary>
        /// Keeps GameManager.LosePlayer to one report per round until RevertPlayerStartParam clears
        /// it.
        /// </summary>
        private bool isLoseAtLastRound;

        private Vector3 startPos;
        private Animator animator;
        /// <summary>
        /// True while this player's push button is held, according to PushUIButton events.
        /// </summary>
        private bool isClicing;
        /// <summary>
        /// Set by ShowSkillEnumerator for the skill's duration; while it is true, ActivateSkill and
        /// PlayerBot start no new skill.
        /// </summary>
        public bool inSkill;

        private PlayerPartsController myPartsController;
        private Vector3 startScale;
        private Vector3 startMoveVector;

        private readonly Sprite[] MySprites = new Sprite[9];
        private Collider2D myStartLoseZone;

        /// <summary>
        /// Every Collider2D on this object; Water and Wind turn them into triggers and
        /// RevertPlayerStartParam sets them back.
        /// </summary>
        private Collider2D[] myCollider2Ds;

        /// <summary>
        /// The skill flags are true only while the matching coroutine runs; the collision handlers
        /// here and PlayerBot's counter choice read them.
        /// </summary>
        [HideInInspector]
        public bool fireSkillEnabled;
        [HideInInspector]
        public bool waterSkillEnabled;
        [HideInInspector]
        public bool windSkillEnabled;
        [HideInInspector]
        public bool terraSkillEnabled;

        /// <summary>
        /// Set when an element is used and passed on in CheckAchievement; RevertPlayerStartParam
        /// does not clear them.
        /// </summary>
        private bool UseMagicEarth;
        private bool UseMagicAir;
        private bool UseMagicFire;
        private bool UseMagicWater;

        private void Start()
        {
            // Captured before anything can change them, so RevertPlayerStartParam can reset scale,
            // direction, position and lose zone each round.
            startScale = transform.localScale;
            startMoveVector = MoveVector3;

            rb = gameObject.GetComponent<Rigidbody2D>();
            myCollider2Ds = GetComponents<Collider2D>();
            animator = GetComponent<Animator>();
            startPos = transform.position;

            // Zero counts as unset; the mirroring code tests for 1 and treats every other value as
            // the second player.
            if (PlayerIndex == 0)
            {
                Debug.LogWarning("No Correct Player index/ Need 1 or 2");
            }

            myStartLoseZone = PlayerLoseZone;
            // The event is static, so OnDestroy must remove this handler or a destroyed player
            // would still receive presses.
            PushUIButton.onClickPushButton += PushUIButton_onClickPushButton;
        }
        /// <summary>
        /// A press flag arrives for any player index; only this player's own index changes its flag.
        /// </summary>
        private void PushUIButton_onClickPushButton(int val, bool bo)
        {
            if (val == PlayerIndex && bo)
            {
                // OnCollisionStay2D shows the Push animation while this stays true; once it is
                // false, FixedUpdate turns Push off on the next physics step.
                isClicing = true;
            }
            else if (val == PlayerIndex)
            {
                isClicing = false;
            }
        }

        public void CheckAchievement(bool PlayerWin)
        {
            // Reports the elements used, then the battle result, then raises the level, in that
            // order.
            GameAchievementManager.Instance.UseElementsOfNature(UseMagicEarth, UseMagicAir, UseMagicFire, UseMagicWater);
            GameAchievementManager.Instance.CheckWinOrLoseBattle(PlayerWin);
            GameAchievementManager.Instance.UpLevel();
        }

        private void FixedUpdate()
        {
            // Any nonzero horizontal velocity counts as moving, even a tiny drift.
            float speed = rb.velocity.x;
            if (Mathf.Abs(speed) > 0)
            {
                animator.SetBool("Move", true);
            }
            else
            {
                animator.SetBool("Move", false);
            }
            // Push is only switched off here; OnCollisionStay2D switches it on while touching
            // another player.
            if (!isClicing)
            {
                animator.SetBool("Push", isClicing);
            }
        }

        public void AddPushForce()
        {
            // Example: MoveVector3 (1,0,0) with PushPower 2 gives an impulse of (2,0); after
            // touching the opponent PushPower becomes 6 and the impulse (6,0). The z part is
            // dropped for the 2D body.
            if (IsActive )
            {
                rb.AddForce(MoveVector3 * PushPower, ForceMode2D.Impulse);
            }
        }
        void OnTriggerEnter2D(Collider2D coll)
        {
            // Any PlayersLoseZone collider ends the round for this player; the zone is disabled so
            // it cannot fire again, and RevertPlayerStartParam re-enables every such zone.
            if (coll.gameObject.CompareTag("PlayersLoseZone") )
            {
                if (!isLoseAtLastRound)
                {
                    GameManager.Instance.LosePlayer(PlayerIndex);
                    isLoseAtLastRound = true;
                }
                coll.GetComponent<Collider2D>().enabled = false;
            }
            // Touching a Player-tagged trigger raises PushPower to TouchPushPower, and nothing in
            // this class lowers it again.
            if (coll.gameObject.CompareTag("Player"))
            {
                PushPower = TouchPushPower;
            }
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            Player player = coll.gameObject.GetComponent<Player>();
            // While Fire is active, hitting another player throws it along this fighter's
            // MoveVector3 with 13 times that vector as impulse.
            if (player != null && fireSkillEnabled)
            {
                coll.rigidbody.AddForce(MoveVector3 * 13, ForceMode2D.Impulse);
            }

            if (player != null)
            {
                CameraShake.Instance.Shake(0.05f, 0, 0.1f, 0.2f);
            }
        }

        void OnCollisionStay2D(Collision2D coll)
        {
            Player player = coll.gameObject.GetComponent<Player>();
            // The Push animation shows while touching another player if this player's button is
            // held, and always for a bot.
            if (player != null && isClicing )
            {
                animator.SetBool("Push", true);
            }
            if (player != null && ItsBot)
            {
                animator.SetBool("Push", true);
            }

            // Fire also adds twice MoveVector3 to the opponent on every physics step the contact
            // lasts, on top of the hit at entry.
            if (player != null && fireSkillEnabled)
            {
                coll.rigidbody.AddForce(MoveVector3 * 2, ForceMode2D.Impulse);
            }
        }
        void OnCollisionExit2D(Collision2D coll)    
        {
            Player player = coll.gameObject.GetComponent<Player>();
            if (player != null )
            {
                animator.SetBool("Push", false);
            }
            // A bot clears Push on leaving any collision, not only contact with a player.
            if (ItsBot)
            {
                animator.SetBool("Push", false);
            }
        }

        public void RevertPlayerStartParam()
        {
            // Stopping coroutines cancels a running skill before its own cleanup, so the flags,
            // colliders, kinematic state and inSkill are reset by hand below.
            StopAllCoroutines();
            inSkill = false;

            // Mass comes from the account's current level, not from the value the body started
            // with.
            rb.mass = AccountManager.Instance.myAccountData.currentLevel.massMult;
            fireSkillEnabled = false;
            waterSkillEnabled = false;
            windSkillEnabled = false;
            terraSkillEnabled = false;

            for (int i = 0; i < myCollider2Ds.Length; i++)
            {
                Collider2D collig = myCollider2Ds[i];
                collig.enabled = true;
                collig.isTrigger = false;
            }

            rb.isKinematic = false;
            isLoseAtLastRound = false;
            transform.position = startPos;
            // Velocity is cleared after the teleport so no momentum carries into the new round.
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;

            transform.localScale = startScale;
            MoveVector3 = startMoveVector;
            // Undoes any lose-zone swap made by Water or Wind mirroring.
            PlayerLoseZone = myStartLoseZone;
            GameObject[] allPlayerLozeZone = GameObject.FindGameObjectsWithTag("PlayersLoseZone");
            foreach (GameObject item in allPlayerLozeZone)
            {
                item.GetComponent<Collider2D>().enabled = true;
            }
        }

        public virtual void WinAction()
        {
            // Also stops skill coroutines, so a running skill never reaches its cleanup steps.
            StopAllCoroutines();
            StartCoroutine(StartWinAction());
        }

        public IEnumerator StartWinAction()
        {
            Debug.Log(NameLable.text + " Win Yesssss");
            yield return null;
        }

        public virtual void LoseAction()
        {
            StopAllCoroutines();
            StartCoroutine(StartLoseAction());
        }

        public IEnumerator StartLoseAction()
        {
            Debug.Log(NameLable.text + " Lose noooooooo");
            yield return null;
        }

        public void SetPlayerNameTo(string newName)
        {
            NameLable.text = newName;
        }

        public void ActivateSkill(SkillButton.SkillButtonType skillButtonType, Sprite[] skillSprites,float skillTime)
        {
            // StartCoroutine runs ShowSkillEnumerator up to its first yield at once, so inSkill is
            // already true when the second coroutine starts, and any later call is ignored until
            // the skill time ends.
            switch (skillButtonType)
            {
                case SkillButton.SkillButtonType.Terra:
                    if (!inSkill )
                    {
                        StartCoroutine(ShowSkillEnumerator(skillSprites, skillTime));
                        StartCoroutine(ActivateTerraSkillEnumerator(100, skillTime));
                    }

                    break;
                case SkillButton.SkillButtonType.Fire:
                    if (!inSkill )
                    {
                        StartCoroutine(ShowSkillEnumerator(skillSprites, skillTime));
                        StartCoroutine(ActivateFireSkillEnumerator(skillTime));
                    }
                    break;
                case SkillButton.SkillButtonType.Wind:
                    if (!inSkill)
                    {
                        StartCoroutine(ShowSkillEnumerator(skillSprites, skillTime));
                        StartCoroutine(ActivateWindSkillEnumerator(skillTime));
                    }

                    break;
                case SkillButton.SkillButtonType.Water:
                    if (!inSkill)
                    {
                        StartCoroutine(ShowSkillEnumerator(skillSprites, skillTime));
                        StartCoroutine(ActivateWaterSkillEnumerator(skillTime));
                    }
                    break;
            }

            // Player2 is told even when the call came from Player2 itself or was ignored;
            // PlayerBot then checks its own inSkill, so a bot that just started a skill does
            // nothing.
            if (GameManager.Instance.Player2 != null && GameManager.Instance.Player2.ItsBot)
            {
                GameManager.Instance.Player2.GetComponent<PlayerBot>().PlayerActivateSkill();
            }
        }

        /// <summary>
        /// Swaps every part's sprite to skillSprites by part point index for skillTime seconds,
        /// then puts back the sprites in MySprites; skillSprites needs at least as many entries as
        /// AllPartsPoints.
        /// </summary>
        private IEnumerator ShowSkillEnumerator(Sprite[] skillSprites, float skillTime)
        {
            inSkill = true;

            for (int i = 0; i < MySprites.Length; i++)
            {
                Sprite mySprite = MySprites[i];
                mySprite = myPartsController.AllPartsPoints[i].PreviewPartSprite.sprite;
            }

            for (int i = 0; i < myPartsController.AllPartsPoints.Count; i++)
            {
                PlayerPartPoint Point = myPartsController.AllPartsPoints[i];
                Point.PreviewPartSprite.sprite = skillSprites[i];
            }

            yield return new WaitForSeconds(skillTime);

            for (int i = 0; i < myPartsController.AllPartsPoints.Count; i++)
            {
                PlayerPartPoint Point = myPartsController.AllPartsPoints[i];
                Point.PreviewPartSprite.sprite = MySprites[i];
            }
            inSkill = false;
        }

        /// <summary>
        /// Raises the body's mass, 100 from ActivateSkill, and stops it so pushes barely move it;
        /// the earlier mass returns afterward.
        /// </summary>
        private IEnumerator ActivateTerraSkillEnumerator(float mass, float activeTime)
        {
            UseMagicEarth = true;
            terraSkillEnabled = true;
            Vector3 currentVel = rb.velocity;
            float currentMass = GetComponent<Rigidbody2D>().mass;
            rb.velocity = Vector3.zero;
            rb.mass = mass;
            yield return new WaitForSeconds(activeTime);
            rb.mass = currentMass;
            rb.velocity = currentVel;
            terraSkillEnabled = false;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = 0;
        }

        /// <summary>
        /// Fire only raises fireSkillEnabled for the duration; the collision handlers apply the
        /// extra impulses while it is set.
        /// </summary>
        private IEnumerator ActivateFireSkillEnumerator(float activeTime)
        {
            UseMagicFire = true;
            fireSkillEnabled = true;
            yield return new WaitForSeconds(activeTime);
            fireSkillEnabled = false;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = 0;
        }

        /// <summary>
        /// While active, the fighter is kinematic with trigger colliders, so it passes through the
        /// opponent instead of being pushed; afterward the mirroring region rechecks which side
        /// each fighter is on.
        /// </summary>
        private IEnumerator ActivateWaterSkillEnumerator(float activeTime)
        {
            waterSkillEnabled = true;
            UseMagicWater = true;
            rb.isKinematic = true;
            for (int i = 0; i < myCollider2Ds.Length; i++)
            {
                Collider2D collig = myCollider2Ds[i];
                collig.isTrigger = true;
            }
            yield return new WaitForSeconds(activeTime);
            for (int i = 0; i < myCollider2Ds.Length; i++)
            {
                Collider2D collig = myCollider2Ds[i];
                collig.isTrigger = false;
            }
            rb.isKinematic = false;
            waterSkillEnabled = false;

            #region Mirror Direction
            Transform enemyTransform;
            if (PlayerIndex == 1)
            {
                enemyTransform = GameManager.Instance.Player2.transform;
            }
            else
            {
                enemyTransform = GameManager.Instance.Player1.transform;
            }

            // Position of this fighter in the opponent's local space, which includes the
            // opponent's scale, so a negative x scale on the opponent flips the sign too.
            Vector3 enemyRalative = enemyTransform.InverseTransformPoint(transform.position);

            // As player 1, a positive x leaves both fighters alone and a negative x mirrors both.
            if (PlayerIndex == 1)
            {
                if (enemyRalative.x > 0)
                {
                    Debug.Log("Enemy :" + enemyTransform.name + " rigth", this);

                }
                else if (enemyRalative.x < 0)
                {
                    var player2 = GameManager.Instance.Player2;

                    // Example: player 1 at scale (1,1,1) becomes (-1,1,1), and player 2 is then
                    // set to (1,1,1) from player 1's new values, so the two face opposite ways and
                    // player 2 takes player 1's y and z scale.
                    transform.localScale = new Vector3(- transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    MoveVector3.x = -MoveVector3.x;

                    player2.transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    Player collPlayer = player2.gameObject.GetComponent<Player>();
                    // Both push directions flip and the two fighters trade lose zones.
                    collPlayer.MoveVector3.x = -collPlayer.MoveVector3.x;
                    Collider2D enemyLozeZone = collPlayer.PlayerLoseZone;
                    collPlayer.PlayerLoseZone = PlayerLoseZone;
                    PlayerLoseZone = enemyLozeZone;
                    Debug.Log("Enemy :" + enemyTransform.name + " left", this);
                }

            }
            else
            {
                // As the second player, only a negative x mirrors; zero or positive leaves both
                // fighters unchanged.
                if (enemyRalative.x < 0)
                {
                    var player1 = GameManager.Instance.Player1;
                    
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    MoveVector3.x = -MoveVector3.x;

                    // From player 2's side the facing flips and the lose zones swap as well.
                    player1.transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    Player collPlayer = player1.gameObject.GetComponent<Player>();
                    collPlayer.MoveVector3.x = -collPlayer.MoveVector3.x;
                    Collider2D enemyLozeZone = collPlayer.PlayerLoseZone;
                    collPlayer.PlayerLoseZone = PlayerLoseZone;
                    PlayerLoseZone = enemyLozeZone;
                }
            }
            #endregion
            rb.velocity = Vector3.zero;
            rb.angularVelocity = 0;
        }

        /// <summary>
        /// Same pass-through and mirroring as Water, but it marks the Air element and keeps
        /// windSkillEnabled true until the very end.
        /// </summary>
        private IEnumerator ActivateWindSkillEnumerator(float activeTime)
        {
            windSkillEnabled = true;
            UseMagicAir = true;
            rb.isKinematic = true;

            for (int i = 0; i < myCollider2Ds.Length; i++)
            {
                Collider2D collig = myCollider2Ds[i];
                collig.isTrigger = true;
            }
            yield return new WaitForSeconds(activeTime);
            for (int i = 0; i < myCollider2Ds.Length; i++)
            {
                Collider2D collig = myCollider2Ds[i];
                collig.isTrigger = false;
            }
            rb.isKinematic = false;

            #region Mirror Direction

            Transform enemyTransform;
            if (PlayerIndex == 1)
            {
                enemyTransform = GameManager.Instance.Player2.transform;
            }
            else
            {
                enemyTransform = GameManager.Instance.Player1.transform;
            }

            Vector3 enemyRalative = enemyTransform.InverseTransformPoint(transform.position);

            if (PlayerIndex == 1)
            {
                if (enemyRalative.x > 0)
                {
                    Debug.Log("Enemy :" + enemyTransform.name + " rigth", this);

                }
                else if (enemyRalative.x < 0)
                {
                    var player2 = GameManager.Instance.Player2;

                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    MoveVector3.x = -MoveVector3.x;

                    player2.transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    Player collPlayer = player2.gameObject.GetComponent<Player>();
                    collPlayer.MoveVector3.x = -collPlayer.MoveVector3.x;
                    Collider2D enemyLozeZone = collPlayer.PlayerLoseZone;
                    collPlayer.PlayerLoseZone = PlayerLoseZone;
                    PlayerLoseZone = enemyLozeZone;
                    Debug.Log("Enemy :" + enemyTransform.name + " left", this);
                }

            }
            else
            {
                if (enemyRalative.x < 0)
                {
                    var player1 = GameManager.Instance.Player1;

                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    MoveVector3.x = -MoveVector3.x;

                    player1.transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    Player collPlayer = player1.gameObject.GetComponent<Player>();
                    collPlayer.MoveVector3.x = -collPlayer.MoveVector3.x;
                    Collider2D enemyLozeZone = collPlayer.PlayerLoseZone;
                    collPlayer.PlayerLoseZone = PlayerLoseZone;
                    PlayerLoseZone = enemyLozeZone;
                }
            }
            #endregion

            rb.velocity = Vector3.zero;
            rb.angularVelocity = 0;
            windSkillEnabled = false;
        }

        private void OnDestroy()
        {
            // Removes the static handler added in Start.
            PushUIButton.onClickPushButton -= PushUIButton_onClickPushButton;
        }
    }
}
