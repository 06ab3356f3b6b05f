/*
 * Pooled helicopter that carries the players across the map. Launch places and orients it, seats
 * the local and remote characters in charSlot, subscribes to the parachute button, and starts
 * three coroutines: an auto-drop timer, a despawn timer and a distance check. Update moves it
 * forward while launched. A drop, from the button or the timer, fires the animator trigger;
 * EndDropPersonAction then releases a non-zombie local player. A zombie local player is dropped
 * instead as soon as the helicopter comes within 530 units of the outline center. OnDespawn undoes
 * the subscriptions and resets the flags.
 */
using System.Collections;
using UnityEngine;

namespace Battle_Royale
{
    public class Helicopter : BaseObj
    {
        [SerializeField] private Transform charSlot;
        [SerializeField] private Transform mainRot;
        [SerializeField] private Transform proxyRot;

        private bool launched;
        private bool dropped;
        private Animator animator;
        private float speed;
        private Coroutine autoDropCoroutine;
        private bool enteredOutline = false;

        public float AutoDropTime { get; private set; }

        public bool Launched
        {
            get
            {
                return launched;
            }
        }

        public bool CanParachute
        {
            get {
                return this.enteredOutline;
            }
        }

        public override int PreSpawn
        {
            get
            {
                return 1;
            }
        }

        public Transform CharSlot
        {
            get
            {
                return charSlot;
            }
        }

        protected override void OnDespawn()
        {
            // Both handlers are removed here, matching the two subscriptions in Launch, so a later
            // Launch does not stack handlers.
            StopCoroutine(autoDropCoroutine);
            Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
            Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;
            launched = false;
            dropped = false;
            speed = 0f;
        }

        public void DeInit()
        {
            // Runs the same cleanup as a pool despawn, then hides the object.
            OnDespawn();
            gameObject.SetActive(false);
        }

        public void SetHelicopterBladeSpeed(float speed)
        {
            animator.SetFloat("Speed", speed);
        }

        protected override void OnSpawn()
        {
            launched = false;
            dropped = false;
            speed = 0f;
            animator = GetComponent<Animator>();
            this.enteredOutline = false;
        }

        public void Launch(Vector3 pos, Vector2 dir, float _speed, float autoDrop, float despawnTime)
        {
            mainRot.gameObject.SetActive(false);
            proxyRot.gameObject.SetActive(true);

            dropped = false;

            transform.position = pos;
            // dir is a direction on the ground plane; its y becomes world z, so the helicopter
            // faces horizontally.
            transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.y));

            speed = _speed;

            Boot.UIRoot.Battle.BtnParachute.OnClick += BtnParachute_OnClick;
            // A click and a press-down both reach the same handler; the handler unsubscribes both,
            // so only the first of them causes a drop.
            Boot.UIRoot.Battle.BtnParachute.OnDown += BtnParachute_OnClick;

            if (Boot.NetGame.SelfPlayer != null)
            {
                Boot.NetGame.SelfPlayer.EnterHeli(transform, charSlot);
            }

            foreach (var player in Boot.NetGame.OtherPlayers)
            {
                player.Character.EnterHeli(charSlot);
            }

            launched = true;
            enteredOutline = false;

            AutoDropTime = autoDrop;
            autoDropCoroutine = StartCoroutine(AutoDrop(autoDrop));

            StartCoroutine(DelayDespawn(despawnTime));
            StartCoroutine(CheckDistance());
        }

        private void Update()
        {
            if (!launched) return;

            // speed is in units per second; scaling by the frame time keeps the motion independent
            // of frame rate.
            transform.position += transform.forward * speed * Time.deltaTime;
        }

        private void BtnParachute_OnClick(ButtonAdvanced button)
        {
            // Unsubscribes before dropping so a further press cannot trigger DoDrop again.
            Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
            Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;

            DoDrop();
        }

        private IEnumerator CheckDistance()
        {
            Transform outlineCenter = Boot.Stager.OutlineCenter;
            Vector2 outlinePos = new Vector2( outlineCenter.position.x, outlineCenter.position.z );
            WaitForSeconds checkInterval = new WaitForSeconds( 1 );
            while ( !this.enteredOutline )
            {
                // Compares positions on the XZ plane only, so altitude is ignored. Once inside the
                // radius, the flag ends the loop after the next one-second wait.
                if ( Vector2.Distance( new Vector2( transform.position.x, transform.position.z ), outlinePos ) < 530 )
                {
                    this.enteredOutline = true;
                    // A non-zombie local character gets the parachute UI. The else branch covers a
                    // zombie, a missing character or no local player; in those cases the local
                    // player is dropped at once when present.
                    if (Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && !Boot.NetGame.SelfPlayer.Character.IsZombi)
                    {
                        Boot.UIRoot.SetParachute();
                    }
                    else
                    {
                        if (Boot.NetGame.SelfPlayer != null)
                        {
                            Boot.NetGame.SelfPlayer.HeliDrop(charSlot);
                        }

                        Boot.NetGame.UpdateAlianceUI();
                    }
                }
                
                yield return checkInterval;
            }
        }

        private IEnumerator AutoDrop(float time)
        {
            yield return new WaitForSeconds(time);

            // Skips the drop if the button already caused one, and removes the handlers so a late
            // press does nothing.
            if (!dropped)
            {
                Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
                Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;

                DoDrop();
            }
        }

        private IEnumerator DelayDespawn(float time)
        {
            yield return new WaitForSeconds(time);

            // Despawns after despawnTime whether or not a drop has happened.
            Despawn();

            yield return null;
        }

        public void DoDrop()
        {
            // Marks the drop so the AutoDrop timer does not trigger the animation a second time.
            dropped = true;

            animator.SetTrigger(AnimHash.HelicopterAction);
        }

        public void EndDropPersonAction()
        {

            if (Boot.NetGame.SelfPlayer != null)
            {
                // A zombie local player was already dropped by CheckDistance, so it returns
                // without HeliDrop or the UI update.
                if (Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.IsZombi)
                {
                    return;
                }

                Boot.NetGame.SelfPlayer.HeliDrop(charSlot);
            }

            Boot.NetGame.UpdateAlianceUI();
        }
    }
}
