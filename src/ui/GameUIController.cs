/*
 * Singleton for the in-game HUD. Awake registers the instance and caches text fields and animators
 * found at fixed child paths. Each public method writes a value into one of them and fires a
 * matching animator trigger, or sets the animator's shown bool for Show and Hide. Stage calls it
 * through Instance, so this Awake must have run before Stage.Initialize or EnemyKilled.
 */
using nope.ld35.game;
using nope.ld35.scenario;
using UnityEngine;
using UnityEngine.UI;

namespace nope.ld35.ui {
    public class GameUIController : MonoBehaviour {
        /// <summary>
        /// The setter is public, and whichever instance ran Awake last is the one callers reach.
        /// </summary>
        public static GameUIController Instance {
            get;
            set;
        }
        
        public Text Lifes {
            get;
            private set;
        }

        public Text Score {
            get;
            private set;
        }

        public Text Notification {
            get;
            private set;
        }
        public Text NotificationImportant {
            get;
            private set;
        }

        public Transform EnemiesLeftContainer {
            get;
            private set;
        }
        public Text EnemiesLeft {
            get;
            private set;
        }

        public Animator animator {
            get;
            private set;
        }

        public Animator SkillSpringAnimator {
            get;
            private set;
        }

        public Animator SkillBoxAnimator {
            get;
            private set;
        }

        public Animator SkillSpikesAnimator {
            get;
            private set;
        }
        

        void Awake () {
            Instance = this;
            // Find and FindChild both resolve slash-separated paths below this transform. A
            // missing path makes the chained GetComponent call throw.
            Lifes = transform.FindChild("Top Bar/Container/Life/Lifes").GetComponent<Text>();
            Score = transform.FindChild("Top Bar/Container/Score/Score").GetComponent<Text>();
            Notification = transform.Find("Notification").GetComponent<Text>();
            NotificationImportant = transform.Find("NotificationImportant").GetComponent<Text>();
            EnemiesLeft = transform.Find("EnemiesLeft/Count").GetComponent<Text>();
            // The whole container is toggled, so the count and everything else under it show or
            // hide together.
            EnemiesLeftContainer = transform.Find("EnemiesLeft");
            animator = GetComponent<Animator>();
            SkillSpringAnimator = transform.FindChild("Top Bar/Container/Skills/Spring").GetComponent<Animator>();
            SkillBoxAnimator = transform.FindChild("Top Bar/Container/Skills/Box").GetComponent<Animator>();
            SkillSpikesAnimator = transform.FindChild("Top Bar/Container/Skills/Spikes").GetComponent<Animator>();
        }

        public void Notificate (string text)
        {
            // The text is set before the trigger, so the animation displays the new message.
            Notification.text = text;
            animator.SetTrigger("notificate");
        }
        public void NotificateImportant (string text)
        {
            NotificationImportant.text = text;
            animator.SetTrigger("notificate_important");
        }

        public void Show ()
        {
            animator.SetBool("shown", true);
        }

        public void Hide ()
        {
            animator.SetBool("shown", false);
        }

        public void UseBox () {
            // Each skill icon has its own animator and plays its own use trigger.
            SkillBoxAnimator.SetTrigger("use");
        }
        public void UseSpring () {
            SkillSpringAnimator.SetTrigger("use");
        }
        public void UseSpikes () {
            SkillSpikesAnimator.SetTrigger("use");
        }

        public void UpdateScore ()
        {
            // Reads the value from Game instead of taking a parameter, so Game.Instance.Score must
            // already be updated when this is called.
            this.Score.text = Game.Instance.Score.ToString();
            animator.SetTrigger("score");
        }

        public void SetLifes (int lifes)
        {
            Lifes.text = lifes.ToString();
            animator.SetTrigger("lifes");
        }

        public void ShowEnemiesLeft () {
            EnemiesLeftContainer.gameObject.SetActive(true);
        }
        public void HideEnemiesLeft () {
            EnemiesLeftContainer.gameObject.SetActive(false);
        }

        public void SetEnemiesLeft (int num) {
            // Negative counts show as 0, and the trigger still fires. For example, -1 displays
            // "0".
            num = Mathf.Max(0, num);
            EnemiesLeft.text = num.ToString();
            animator.SetTrigger("enemy_left");
        }
    }
}
