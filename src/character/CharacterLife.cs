/*
 * Counts a character's remaining hits and turns each accepted hit into messages broadcast to this
 * object and its children, followed by a timed invincibility window. Reset restores the starting
 * count and cancels a running window.
 */
using UnityEngine;
using System.Collections;

using nope.ld35.game;

namespace nope.ld35.character 
{
    public class CharacterLife : MonoBehaviour {
        // SETTINGS
        [Range(1,10)] public int Hits = 1;
        [Range(0f,10f)] public float InvincibleTime = 5f;
        
        // API SETTERS
        public bool IsInvincible {get; private set;}
        public int Life {get; private set;}

        private void Awake() {
            Life = Hits;
            IsInvincible = false;
        }

        public void Hit() {
            if (Game.Instance.IsEnded) {
                return;
            }

            if (IsInvincible) {
                return;
            }
            // Hits that arrive during an invincibility window or after the game has ended are
            // dropped before any life is lost.
            StartCoroutine(HitRoutine());
        }
        public void Health() {
            // No upper bound is applied, so Life can rise above Hits.
            Life++;
        }

        public IEnumerator HitRoutine() {
            Life--;
            // With Hits = 1 the first hit takes Life to 0, so OnCharacterHit goes out first and
            // then OnCharacterDeath.
            if (Life > 0) {
                BroadcastMessage("OnCharacterHit");
            } else {
            
                BroadcastMessage("OnCharacterHit");
                BroadcastMessage("OnCharacterDeath");
            }
            IsInvincible = true;
            yield return new WaitForSeconds(InvincibleTime);
            IsInvincible = false;
        }

        public void Reset() {
            Life = Hits;
            IsInvincible = false;
            StopAllCoroutines();
        }

        /// <summary>
        /// These empty receivers mean BroadcastMessage, which by default requires a receiver, finds
        /// one on this object.
        /// </summary>
        public void OnCharacterHit() { }
        public void OnCharacterDeath() { }
    }
}
