using UnityEngine;

/// <summary>
/// Enemy health bar that also drives damage smoke, the kill reward and the kill counter.
/// </summary>
public class life_line : MonoBehaviour 
{
	Transform cashTransform;
	Quaternion rotation;
	Transform curLifeTransform;
	Transform smokeTransform;
	Transform tankTransform;
	Transform bangs;

    enemies_controller enemy_controller;

	float life0;
	float life;
	float enemySize;

	/// <summary>
	/// Shared across all enemies and only written to prefs on every tenth kill, so up to nine kills
	/// since the last save may not be stored.
	/// </summary>
	public static int numEnemiesDestroy = 0;

	public Transform lifeEmmiterTransform;
	public TrailCreator lifeEmmiter;
	public static float totalDMG;
    public int lifeEmmiterID = 7;

	public void init()
	{
		cashTransform = transform;
		bangs = GameObject.Find("bangs").transform;
		tankTransform = cashTransform.parent;
		rotation = Quaternion.identity;
        curLifeTransform = cashTransform.Find("live_cur");
        enemy_controller = tankTransform.GetComponent<enemies_controller>();
        enemySize = tankTransform.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        cashTransform.GetComponent<time_life>().init();
		// The emitter prefab is cloned per enemy and put under its "smoke" child; when it is null,
		// smokeTransform stays unset and the enemy shows no smoke.
		if (lifeEmmiterTransform != null)
		{
			lifeEmmiterTransform = Object.Instantiate(lifeEmmiterTransform);
			lifeEmmiter = lifeEmmiterTransform.GetComponent<TrailCreator>();
			lifeEmmiterTransform.SetParent(tankTransform.Find("smoke"));
			lifeEmmiter.Init(lifeEmmiterID);
            smokeTransform = tankTransform.Find("smoke").GetChild(0);
		}
    }

	/// <summary>
	/// Called on reuse: restores full health and hides the bar until the first hit.
	/// </summary>
	public void refresh(float life0)
	{
		this.life0 = life0;
		life= life0;
		gameObject.SetActive(false);
		gameObject.GetComponent<time_life>().refresh();
		if (smokeTransform != null)
		{
			smokeTransform.gameObject.SetActive(false);
		}
		cashTransform.localPosition = Vector3.zero;

		if (lifeEmmiter != null)
		{
			lifeEmmiter.gameObject.SetActive(false);
			lifeEmmiter.Refresh(enemy_controller.getSpeed());
		}
	}

	private void CountDestroyEnemies()
	{
		numEnemiesDestroy++;

		if (numEnemiesDestroy % 10 == 0) // save after this iterations (10 for example)
		{
			PrefManager.SetPref(PrefManager.NumEnemiseDestroy, numEnemiesDestroy);
		}
	}

	public bool setDamage(float damage) // отведем жизни у врага 
	{
		// An enemy already killed, by another hit in the same frame, is not killed again.
		if (life <= 0)
		{
			return false;
		}
		// Если урон больше живы, общую статистику урона увеличиваем на все жизни врага
		// В противном случае на урон
		// Общая стастика урона нужна для переключения гениальности врагов(после каких нанесенных урона, гениальность меняется)
		if (damage >= life) // Если урон больше жизни
		{
			totalDMG += life;
		}
		else
		{
			totalDMG += damage;
		}

		life -= damage;

		if (life > 0) // если корабль еще жив после получения урона
		{
			// Активируем объект и сбрасываем у него всмогательные объекты (после смерти)
			gameObject.SetActive(true);
			time_life timer = gameObject.GetComponent<time_life>();
			if (timer != null) timer.refresh();

			// Отрисовываем полоску состояния кораблика (жизни, отображаемое в виде прямоугольника под кораблем)
			float scale = life / life0;
			curLifeTransform.localScale = new Vector3(scale, 1, 1);

			if (scale < 0.8f && lifeEmmiter != null) // Если полоска жизни меньше 80%, то отображаем дым (дым на самом кораблике)и отображаем тайл дыма
			{
				smokeTransform.gameObject.SetActive(true);

				float percentDamaged = 1.0f - scale;
				// Smoke intensity grows with damage: at 40% life, (0.4 + 2 * 0.6) * 0.4 = 0.64.
				lifeEmmiter.SetLifeEmmiterParametrs(Color.white, ((0.4f + 2f * percentDamaged) * 0.4f));
			}
			return true;
		}
		else // если корабль умер
		{
			// Dead enemies are clamped to 0, so a later hit returns at once.
			life = 0;
			
			if (enemy_controller != null)
			{
				enemy_controller.deActivate(); // отключаем объект кораблика
                if (enemy_controller != null && enemy_controller.transform != null  && level_factory.bangs != null)
                {
					level_factory.createBang(enemy_controller.transform.position,
											 BangController.idBigStart,
											 level_factory.bangs.childCount,
											 enemySize * 2);
                }


                interface_controller.setMoney(enemy_controller.getPrice() + interface_controller.money); // Добавляем игроку деньги за убийство корабля
			}

			CountDestroyEnemies(); // Обновляем количество убитых врагов

			return false;
		}
	}

	void Update()
	{
		if (GameParametrs.ISPLAY)
		{
			cashTransform.rotation = rotation;
		}
	}

} // END class life_line : MonoBehaviour <<<<<<<<<<<<<<<<<<<<<<< END OF FILE
