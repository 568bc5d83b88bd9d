/*
 * Runs a timed bomb strike on a circle in the same way as the plane strike, but driven by
 * RocketBonus prefs and bombHelpParametrs. Init reads the highest unlocked bomb type, sums the
 * damage bonuses, scales the radius sprite and has level_factory create numBombs bombs. Refresh
 * then centres the zone, picks a random approach angle, launches the bombs and activates the
 * object. The timer switches the object off after attackTime, and OnDisable then damages each tank
 * and ship within r once, scaled by the bomb count.
 */
using UnityEngine;
using Random = UnityEngine.Random;

    public class AimBombHelp : MonoBehaviour
    {
        public SpriteRenderer radiusSr;
        public time_life timer;
        public float pogreshnostBombHelpPosition;

        /// <summary>
        /// Shared launch point for this strike's bombs, recomputed on each Refresh before
        /// CreatePlanes uses it.
        /// </summary>
        private Vector3 startPlanePosition;

        private float r;
        /// <summary>
        /// Heading given to every bomb of a strike.
        /// </summary>
        private float ang;
        private float damage;
        private int numBombs;
        private int idBomb;

        public void Init()
        {
            transform.parent = level_factory.aimBombHelp.GetChild(0);
            // Order matters: SetRadius and the loop read the idBomb and numBombs set here.
            ReadParametrs();
            SetRadius();

            for (int i = 0; i < numBombs; i++)
            {
                // Requests one object per bomb of the chosen type, once at setup.
                level_factory.createNewBombHelp(idBomb);
            }
        }

        void ReadParametrs()
        {
            // Advances while the next index is stored. RocketBonus entries for 1, 2 and 3 give
            // idBomb 3, and without index 1 it stays 0.
            idBomb = 0;
            while (PrefManager.HasPref(PrefManager.RocketBonus, 0, idBomb + 1))
            {
                idBomb++;
            }

            // No extra second is added here, so the area damage fires exactly when attackTime runs
            // out.
            timer.timeLife = level_loader.bombHelpParametrs[idBomb].attackTime;

            r = level_loader.bombHelpParametrs[idBomb].radius;

            float tempUrons = 0;
            if (PrefManager.HasPref(PrefManager.PlayerBonus, 1))
            {
                tempUrons += PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1);
            }

            if (PrefManager.HasPref(PrefManager.RocketDamageBonus, 0))
            {
                tempUrons += PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, 0);
            }

            // The shared PlayerBonus and RocketDamageBonus percents add together. For example,
            // 10 and 30 make damage × 1.4.
            damage = level_loader.bombHelpParametrs[idBomb].damage * (1 + tempUrons / 100);

            // Extra bombs stored for this type are added to the table count; for example, 2 stored
            // plus num 4 gives 6.
            if (PrefManager.HasPref(PrefManager.RocketBonus, 0, idBomb))
            {
                numBombs = PrefManager.GetIntPref(PrefManager.RocketBonus, 0, idBomb) + level_loader.bombHelpParametrs[idBomb].num;
            }
            else
            {
                numBombs = level_loader.bombHelpParametrs[idBomb].num;
            }
        }

        public void Refresh(Vector2 position)
        {
            transform.position = position;
            SetStartPlanePosition();
            CreatePlanes();

            gameObject.SetActive(true);
        }

        void CreatePlanes()
        {
            for (int i = 0; i < numBombs; i++)
            {
                // The bombs are spread evenly around the full circle.
                float ang = this.ang + 360f / numBombs * i;
                // Each bomb's radial distance varies randomly by up to pogreshnostBombHelpPosition
                // either way.
                float pogreshnostPosition = pogreshnostBombHelpPosition * Random.Range(-1f, 1f);

                Quaternion bombRotation = Quaternion.Euler(0, 0, ang);
                // The base offset is half the radius, so the bombs land on a ring inside the
                // circle.
                Vector3 bombVector = new Vector3(level_loader.bombHelpParametrs[idBomb].radius / 2 + pogreshnostPosition, 0);
                Vector3 bombPosition = bombRotation * bombVector;

                // The same offset at start and target keeps the bombs' paths parallel, all along
                // this.ang.
                level_factory.createBombHelp(idBomb, transform.position + bombPosition, startPlanePosition + bombPosition, this.ang,
                    level_loader.bombHelpParametrs[idBomb].v, level_loader.bombHelpParametrs[idBomb].radius,
                    level_loader.bombHelpParametrs[idBomb].damage, level_loader.bombHelpParametrs[idBomb].attackTime);
            }
        }

        void SetStartPlanePosition()
        {
            // Whole degrees from 0 to 359.
            ang = Random.Range(0, 360);

            Quaternion rotation = Quaternion.Euler(0, 0, ang);
            // The distance is travel time × speed × 100. With attackTime 1.5 and v 0.4 the start
            // lies 60 units out.
            Vector3 vector = new Vector3(level_loader.bombHelpParametrs[idBomb].attackTime * level_loader.bombHelpParametrs[idBomb].v * 100, 0);
            Vector3 position = rotation * vector;

            // Reversed so the bombs head from that point toward the centre.
            ang += 180;
            startPlanePosition = transform.position + position;
        }

        void SetRadius()
        {
            // The scale turns the sprite's width into 2r; a 2-unit sprite with radius 4 gets scale
            // 4.
            float scale = level_loader.bombHelpParametrs[idBomb].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }

        void OnDisable()
        {
            // The damage is delivered when time_life disables the object at the end of its
            // countdown.
            AttackEnemies();
        }

        void AttackEnemies()
        {
            float r_2 = r * r;

            // Reverse order, so that if setDamage removes a tank the next one is not skipped.
            for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
            {
                Transform currentTank = tank_controller.currentTanks[i];
                // Bounding-box checks on x and y come before the exact squared-distance test.
                if (Mathf.Abs(currentTank.position.x - transform.position.x) < r)
                {
                    if (Mathf.Abs(currentTank.position.y - transform.position.y) < r)
                    {
                        float dist = (transform.position - currentTank.position).sqrMagnitude;
                        if (dist < r_2)
                        {
                            // The damage dealt is the boosted per-bomb value times numBombs, e.g.
                            // 20 × 1.4 × 5 = 140.
                            currentTank.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage * numBombs);
                        }
                    }
                }
            }

            // Ships get the same range test and damage as tanks.
            for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
            {
                Transform currentShip = ship_controller.currentShips[i];
                if (Mathf.Abs(currentShip.position.x - transform.position.x) < r)
                {
                    if (Mathf.Abs(currentShip.position.y - transform.position.y) < r)
                    {
                        float dist = (transform.position - currentShip.position).sqrMagnitude;
                        if (dist < r_2)
                        {
                            currentShip.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage * numBombs);
                        }
                    }
                }
            }
        }
    }
