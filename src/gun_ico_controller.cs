/*
 * Drives the drag icon for placing a tower (type 0) or a bomb (type 1). init sets the sprite, the
 * collider radius and the scale of the range circles. Each Update moves the icon to the mouse and
 * tints the range circle red or white, and white is the only valid state. On mouse release a white
 * circle makes level_factory build at the icon's position and takes the price from
 * interface_controller.money; the icon then deactivates itself either way. A release within 0.1 s
 * of enabling only hides the icon.
 */
using UnityEngine;
using System.Collections;

public class gun_ico_controller : MonoBehaviour 
{
	SpriteRenderer bSr;
	SpriteRenderer bSr0;
	Transform cashTransform;
	/// <summary>
	/// True while overlapping a trigger tagged level; while set, setColorTowerCollider leaves the
	/// red color in place.
	/// </summary>
	bool onEnter;
	string typeName;
	Color wrongPosColor;
	float rBoundTower;
	int subType;
	int type;

	Transform gun;
	/// <summary>
	/// False for the first 0.1 s after each enable, so the release that opened the icon does not
	/// place it at once.
	/// </summary>
	bool canCreate;

	Animator levelColor;

	void OnEnable()
	{
		canCreate = false;
		StartCoroutine(WaitForCanCreate());

		if (levelColor != null)
		{
			levelColor.SetBool("Show", true);
		}
	}

	void OnDisable()
	{
		if (levelColor != null)
		{
			levelColor.SetBool("Show", false);
		}
	}

	IEnumerator WaitForCanCreate()
	{
		yield return new WaitForSeconds(0.1f);
		canCreate = true;
	}

	/// <summary>
	/// Must run before the first Update, since Update uses cashTransform and bSr. It reparents the
	/// icon under the object named gun_ico and looks up its bound, radius and tower children.
	/// </summary>
	public void init(int type, int subType, Sprite sprite)
	{
		this.type = type;
		this.subType = subType;
		cashTransform = transform;
		cashTransform.parent = GameObject.Find("gun_ico").transform;

		Transform t_bSr0 = cashTransform.Find("bound");
		Transform t_bSr = cashTransform.Find("radius");
		gun = cashTransform.Find("tower");

		if (type == 0) // башня
		{
			this.subType = subType;
			gun.GetComponent<SpriteRenderer>().sprite = sprite;

			bSr = t_bSr.GetComponent<SpriteRenderer>();
			bSr0 = t_bSr0.GetComponent<SpriteRenderer>();

			typeName = "tower";

			// Collider radius in world units: if the sprite is wider than twice its pivot x, use
			// width minus the pivot distance, else the pivot distance. For example, pivot 32 px at
			// 100 ppu gives 0.32; width 0.8 exceeds 0.64, so the radius is 0.48, and after the
			// 1.15 factor it is 0.552.
			if (gun.GetComponent<SpriteRenderer>().bounds.size.x > 2 * gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit)
				GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().bounds.size.x - gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
			else
				GetComponent<CircleCollider2D>().radius = gun.GetComponent<SpriteRenderer>().sprite.pivot.x / gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;

			GetComponent<CircleCollider2D>().radius *= 1.15f;
			rBoundTower = GetComponent<CircleCollider2D>().radius;

			// scale = radius / current width * 2, so the circle's diameter matches twice the
			// level-0 tower range.
			float scale = level_loader.towerParametrs[subType][0].radius / bSr.bounds.size.x * 2;
			bSr.transform.localScale = new Vector3(scale, scale, 1);	

			// The bound circle is sized the same way to the collider radius, showing the footprint
			// used in overlap checks.
			scale = GetComponent<CircleCollider2D>().radius / bSr0.bounds.size.x * 2;
			bSr0.transform.localScale = new Vector3(scale, scale, 1);

			wrongPosColor = new Color(1.0f, 0.1f, 0.1f);

			levelColor = GameObject.Find("level/sObj").GetComponent<Animator>();
		}
		if (type == 1) // бомба
		{
			gun.GetComponent<SpriteRenderer>().sprite = sprite;

			bSr = t_bSr.GetComponent<SpriteRenderer>();
			t_bSr0.gameObject.SetActive(false);

			float scale = level_loader.bombParametrs[subType].radius / bSr.bounds.size.x * 2;
			bSr.transform.localScale = new Vector3(scale, scale, 1);

			typeName = "bomb";

			wrongPosColor = new Color(1.0f, 0.1f, 0.1f);
		}
	}

	void Update() 
	{
		// Subtracting the offset sets the position to the mouse point in world space; the
		// translate then moves it 10 units on local z.
		cashTransform.position -= cashTransform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
	 	cashTransform.Translate(0, 0, 10);

		if (canCreate)
		{
			if (type == 0) // башня
			{
				// Too little money forces red and skips the overlap check.
				if (level_loader.towerParametrs[subType][0].price > interface_controller.money)
				{
					bSr.color = wrongPosColor;
				}
				else
				{
					setColorTowerCollider();
				}
				
				if (Input.GetMouseButtonUp(0))
				{
					// когда игрок отпустил кнопку мышки скрываем радуис всех активных развернутых башен при строительстве 
					for (int i = 0; i < level_factory.towers.childCount; i++)
					{
						for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
						{
							for (int n = 0; n < level_factory.towers.GetChild(i).GetChild(j).childCount; n++)
							{
								if (level_factory.towers.GetChild(i).GetChild(j).GetChild(n).gameObject.activeSelf)
								{
									level_factory.towers.GetChild(i).GetChild(j).GetChild(n).GetComponent<tower_controller>().visibleBound(false);
								}
							}
						}
					}

					// The color set this frame doubles as the validity flag.
					if (bSr.color == Color.white)
					{
						level_factory.createTower(subType, 0, Quaternion.Euler(0, 0, 0), 
							                      cashTransform.position,
							                      level_loader.towerParametrs[subType][0].radius,
							                      level_loader.towerParametrs[subType][0].damage,
							                      level_loader.towerParametrs[subType][0].vFire, 
						                          level_loader.towerParametrs[subType][0].vBullet, 
						                          level_loader.towerParametrs[subType][0].price, 
						                          0, 0, 0, 0);

						interface_controller.setMoney(interface_controller.money - level_loader.towerParametrs[subType][0].price);
					}

					onEnter = false;
					gameObject.SetActive(false);
				}
			}
			if (type == 1) // бомба
			{
				// Bombs are also invalid in the bottom 7% of the viewport, for example at viewport
				// y 0.05.
				if (level_loader.bombParametrs[subType].price > interface_controller.money || Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.07f)
				{
					bSr.color = wrongPosColor;
				}
				else
				{
					bSr.color = Color.white;
				}

				if (Input.GetMouseButtonUp(0))
				{
					if (bSr.color == Color.white)
					{
						level_factory.createBomb(subType, cashTransform.position, 0, 0,
						                         level_loader.bombParametrs[subType].radius,
						                         level_loader.bombParametrs[subType].damage);
						interface_controller.setMoney(interface_controller.money - level_loader.bombParametrs[subType].price);
					}
					gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Early release cancels: nothing is built and nothing is paid.
			if (Input.GetMouseButtonUp(0))
			{
				onEnter = false;

				if (type == 0)
				{
					for (int i = 0; i < level_factory.towers.childCount; i++)
					{
						for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
						{
							for (int n = 0; n < level_factory.towers.GetChild(i).GetChild(j).childCount; n++)
							{
								if (level_factory.towers.GetChild(i).GetChild(j).GetChild(n).gameObject.activeSelf)
								{
									level_factory.towers.GetChild(i).GetChild(j).GetChild(n).GetComponent<tower_controller>().visibleBound(false);
								}
							}
						}
					}	
				}

				gameObject.SetActive(false);
			}
		}
	}

	void setColorTowerCollider() // проверяем башни на коллизию друг с другом
	{ 
		// Inside a level trigger, the red set by OnTriggerEnter2D is kept.
		if (!onEnter)
		{
			for (int i = 0; i < level_factory.towers.childCount; i++)
			{
				for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
				{
					for (int n = 0; n < level_factory.towers.GetChild(i).GetChild(j).childCount; n++)
					{
						Transform t_cash = level_factory.towers.GetChild(i).GetChild(j).GetChild(n);

						if (t_cash.gameObject.activeSelf)
						{
							// Two circles overlap when the distance between their centres is at
							// most the sum of their radii. The per-axis test rejects far towers
							// first. For example, radii 0.5 and 0.6 give r = 1.1; a tower offset
							// 0.8 on both x and y passes the square test, but at about 1.13 away
							// it does not block.
							float r = rBoundTower + t_cash.GetComponent<tower_controller>().getBoundR();

							if (Mathf.Abs(cashTransform.position.x - t_cash.position.x) < r && Mathf.Abs(cashTransform.position.y - t_cash.position.y) < r)
							{
								if (Vector2.Distance(new Vector2(cashTransform.position.x, cashTransform.position.y), new Vector2(t_cash.position.x, t_cash.position.y)) <= r)
								{
									bSr.color = wrongPosColor;
									return;
								}
							}
						}
					}
				}
			}
		
			bSr.color = Color.white;
		}
	}

	void OnTriggerEnter2D(Collider2D some)
	{
		if (some.tag == "level")
		{
			bSr.color = wrongPosColor;
			onEnter = true;
		}
	}

	void OnTriggerExit2D(Collider2D some)
	{
		if (some.tag == "level")
		{
			// Red is kept on exit; the next Update recomputes the color now that onEnter is false.
			bSr.color = wrongPosColor;
			onEnter = false;
		}
	}

} // END class gun_ico_controller : MonoBehaviour <<<<<<<<<<<<<<<<<<<<<<< END OF FILE
