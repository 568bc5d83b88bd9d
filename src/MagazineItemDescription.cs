using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Fills the shop info panel for one upgrade kind picked by typeDescription (0 to 13). Panel
/// children 0 and 1 are shared, and child typeDescription+2 holds the fields for this kind.
/// </summary>
public class MagazineItemDescription : MonoBehaviour
{
	//ссылка на transform окна с текстом описания
	public Transform panelInfoTransform;

    //UI Text компонент, содержит текст с определённой
    //английской или русской локализацией
    public Text descriptionLocalText;

    //UI Text компонент, отображает текст в правилах с 
    //правильным шрифтом 
    public Text descriptionText;

    //UI Text компонент, отображает текст опыта, для колличества опыта
    //необходимого для улучшения
    public Text needXpText;

		//0 - обычная башня, 1 - урон, 2 - скорость, 3 - радиус захвата
		//4 - урон для самолётов, 5 - урон, радиус и время перезарядки для самолётов
		//6 - кол-во самолётов, 7 - радиус захвата для самолётов, 8 - урон для ракет
		//9 - урон, радиус и время перезарядки для ракет, 10 - кол-во ракет
		//11 - разблокировка двойного урона, 12 - разблокировка двойной скорости
		//13 - разблокировка всех башен
		public int typeDescription;

    //UI Text компонент, отображает текст урона обычной башни
    public Text type_0_damageText;

    //UI Text компонент, отображает текст скорости обычной башни
    public Text type_0_asText;

		//id башни
		public int towerId;

		//UI Text компонент, отображает текст уровня башни
		public Text type_1_levelText;

		//UI Text компонент, отображает текст опыта 
		public Text type_1_xpText;

		//UI Text компонент, отображает текст урона у бонуса "3xdamage"
		public Text type_2_damageText;

		//UI Text компонент, отображает текст скорости у бонуса "3xAS"
		public Text type_2_asText;

		//UI Text компонент, отображает текст урона
		public Text type_3_damageText;

		//UI Text компонент, отображает текст радиуса действия
		public Text type_3_radiusText;

		//UI Text компонент, отображает текст времени перезарядки
		public Text type_3_timeReactionText;

		//UI Text компонент, отображает текст урона
		public Text type_4_damageText;

		//UI Text компонент, отображает текст урона
		public Text type_5_damageText;

		//UI Text компонент, отображает текст радиуса действия
		public Text type_5_radiusText;

		//UI Text компонент, отображает текст времени перезарядки
		public Text type_5_timeReactionText;

		//UI Text компонент, отображает текст урона
		public Text type_6_damageText;

		//UI Text компонент, отображает текст колличества
		public Text type_6_numText;

		//UI Text компонент, отображает текст урона
		public Text type_7_damageText;

		//UI Text компонент, отображает текст радиуса действия
		public Text type_7_radiusText;

		//UI Text компонент, отображает текст времени перезарядки
		public Text type_7_timeReactionText;

		//UI Text компонент, отображает текст урона
		public Text type_8_damageText;

		//UI Text компонент, отображает текст урона
		public Text type_9_damageText;

		//UI Text компонент, отображает текст радиуса действия
		public Text type_9_radiusText;

		//UI Text компонент, отображает текст времени перезарядки
		public Text type_9_timeReactionText;

		//UI Text компонент, отображает текст урона
		public Text type_10_damageText;

		//UI Text компонент, отображает текст колличества
		public Text type_10_numText;

		//UI Text компонент, отображает текст описания бонуса
		public Text type_11_descText;

		//UI Text компонент, отображает текст описания бонуса
		public Text type_12_descText;

		//UI Text компонент, отображает текст описания бонуса
		public Text type_13_descText;

		//ссылка на компонент
		public LoadTowerParametrs towerParametrs;

		//ссылка на компонент
		public LoadSkillsParametrs skillParametrs;

		//ссылка на компонент
		public TreeElement updater;

		//ссылка на компонент
		public SubMagazineBonusButton ability;

		//ссылка на компонент
		public SubMagazineController magazineTower;

    //устанавливаем текст в зависимости от локализации
    private void InitText()
    {
        // Localization must run before descriptionLocalText is read, because SetPanelInfoText
        // copies its font and text straight into descriptionText.
        descriptionLocalText.GetComponent<Localization>().Init();
		panelInfoTransform.GetComponent<MagazineInfoPanelController>().Init();
    }

		//при активации окна
		private void OnEnable()
		{
			//если установлена ссылка
			if(updater != null)
			{
				//передаём текущий элемент дерева бонусов
				updater.description = this;
			}

			//если активное окно - это окно
			//с информацией о усилениях
			if(typeDescription == 0 || typeDescription == 3 || typeDescription == 7 || typeDescription == 11)
			{
				//если родительское окно дефолтного компонента TextBox
				//активно
				if(descriptionLocalText.transform.parent.gameObject.activeSelf == true)
				{
					//если есть ссылка на компонент по загрузке информации о башне
					if(towerParametrs != null)
					{
						//загружаем информаию о башне
						towerParametrs.loadTowerInfo();
					}

					//если есть ссылка на компонент по загрузке информации о башне
					if(skillParametrs != null)
					{
						//загружаем информаию о башне
						skillParametrs.loadSkillsInfo();
					}

					//отображаем тексты
					SetPanelInfoText();
				}
			}
		}

		//при отключении окна
		private void OnDisable()
		{
			//если установлена ссылка на компонент
			if(updater != null)
			{
				//ресетим состояние кнопки покупки
				updater.buyButton.ResetState();
			}

			//если установлена ссылка на компонент
			if(ability != null)
			{
				//ресетим состояние кнопки покупки усиления
				ability.buyButton.ResetState();
			}
		}

    //отображаем текст в окне
    public void SetPanelInfoText()
    {
			//устанавливаем текст в зависимости от локализации
			InitText();

			//отключаем перебором
			for(int i = 2; i < panelInfoTransform.childCount; i++)
			{
				// Children 0 and 1 are skipped and stay as they are. Every kind-specific child is
				// hidden here so that only one shows after the next line.
				panelInfoTransform.GetChild(i).gameObject.SetActive(false);
			}

			//включаем необходимый
			panelInfoTransform.GetChild(typeDescription+2).gameObject.SetActive(true);

			//устанавливаем значения компонентам
			descriptionText.font = descriptionLocalText.font;
			// Kinds 11 to 13 clear this text again later and move the localized text into their
			// own field instead.
			descriptionText.text = descriptionLocalText.text;

			//если установлена ссылка 
			if(updater != null)
			{
				//если опыта не достаточно для покупки
				if(MagazineController.expirience < updater.GetExpirience())
				{
					//показываем компонент
					needXpText.gameObject.SetActive(true);

					//ставим значение
					needXpText.transform.GetChild(0).GetComponent<Text>().text = updater.GetExpirience().ToString();
				//если опыта достаточно для покупки
				}else{
					//убираем компонент
					needXpText.gameObject.SetActive(false);
				}
			}

			//в зависимости от типа заполняем
			//определённые компоненты текстом
			switch(typeDescription)
			{
				//если тип - улучшение башен
				case 0:
					// Damage uses PlayerBonus slot 1 and attack speed uses slot 0. The same slots
					// are used in every later case, so swapping them would mix up the two stats.
					float towerDamageBonus = PrefManager.GetFloatPref(PrefManager.TowerDamageBonus, towerId) + 
						PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1);

					float towerAttackSpeedBonus = PrefManager.GetFloatPref(PrefManager.TowerAttackSpeedBonus, towerId) +
						PrefManager.GetFloatPref(PrefManager.PlayerBonus, 0);

					//расчитываем урон и скорость
			        float damage = towerParametrs.towerParametrs[towerId].damage * (1.0f + towerDamageBonus/100);
                    // Bonuses are percentages. For example, base vFire 2 with a total bonus of 25
                    // gives 2 * 1.25 = 2.5.
                    float attackSpeed = towerParametrs.towerParametrs[towerId].vFire * (1.0f + towerAttackSpeedBonus/100);

                    //ставим значения
                    type_0_damageText.transform.GetChild(0).GetComponent<Text>().text = damage.ToString();
                    // The number goes into the first child of the label, not into the label
                    // itself. The same layout holds for every type_* field below.
                    type_0_asText.transform.GetChild(0).GetComponent<Text>().text = attackSpeed.ToString();

			        //компонент уровня и опыта не нужен, поэтому отключаем его
        			needXpText.gameObject.SetActive(false);
        			
				// This runs after the experience check above, so the experience hint is always
				// hidden for kind 0, whatever the player's experience.
				break;

				//если тип - лвл бонуса
				case 1:
					//устанавливаем уровень
					type_1_levelText.transform.GetChild(0).GetComponent<Text>().text = (updater.GetIdBonus() + 4).ToString();
					
					//устанавливаем опыт необходимый
					//берём значение в зависимости от того какой бонус
					//и прибавляем 4 до перерасчёта
					int i = (updater.GetIdBonus()+4)*2;

					//если опыта больше чем 12 
					if(i > 12)
					{
						//ставим его равным 12
						i = 12;
					}

					//ставим значение с учётом
					type_1_xpText.transform.GetChild(0).GetComponent<Text>().text = i.ToString();

				// Level is GetIdBonus()+4, and the cost is twice that, capped at 12. For example,
				// id 0 gives level 4 and cost 8, and id 3 gives level 7 and cost 14, shown as 12.
				break;

				//если тип - 3xdamage and 3xAS
				case 2:

					//пользовательские бонусы в массиве
					List<float> listBonus = updater.magazine.GetAdditionalBonus(updater);

					//текущие скорость и урон с учётом бонусов
			        float attackSpeedPlus = towerParametrs.towerParametrs[towerId].vFire * (1.0f + 
						(PrefManager.GetFloatPref(PrefManager.TowerAttackSpeedBonus, towerId) + 
						PrefManager.GetFloatPref(PrefManager.PlayerBonus, 0))/100);

			        // The current values use the saved per-tower bonus. The Extend values below
			        // swap that bonus for listBonus[0] (speed) and listBonus[1] (damage), so the
			        // list must hold at least two entries.
			        float damagePlus = towerParametrs.towerParametrs[towerId].damage * (1.0f  + 
						(PrefManager.GetFloatPref(PrefManager.TowerDamageBonus, towerId) + 
						PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					//скорость и урон с учётом дополнительных бонусов
					float attackSpeedPlusExtend = towerParametrs.towerParametrs[towerId].vFire * (1.0f + 
						(listBonus[0] + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 0))/100);

					// The shown difference is truncated toward zero to two decimals by the int
					// cast. For example, 1.239 shows as +1.23 and -1.239 shows as -1.23.
					float damagePlusExtend= towerParametrs.towerParametrs[towerId].damage * (1.0f  + 
						(listBonus[1] + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					//формируем строку разницы урона
					string dif3xDamageExtend = string.Empty;

					//если разница больше 0 
					if(damagePlusExtend - damagePlus >= 0)
					{
						//ставим знак плюса перед разницей
						dif3xDamageExtend = "+"+((int)(100.0f*(damagePlusExtend - damagePlus))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif3xDamageExtend = ((int)(100.0f*(damagePlusExtend - damagePlus))/100.0f).ToString();	
					}

					// A zero difference still gets a sign, because the test is >= 0, so it shows
					// as "+0".
					string dif3xASExtend = string.Empty;

					//если разница больше 0 
					if(attackSpeedPlusExtend - attackSpeedPlus >= 0)
					{
						//ставим знак плюса перед разницей
						dif3xASExtend = "+"+((int)(100.0f*(attackSpeedPlusExtend - attackSpeedPlus))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif3xASExtend = ((int)(100.0f*(attackSpeedPlusExtend - attackSpeedPlus))/100.0f).ToString();	
					}

				    //ставим значения как +AS и +Damage with extend
					type_2_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlus + "\n" + dif3xDamageExtend;
					// Each field shows the current value, then a newline, then the signed change.
					type_2_asText.transform.GetChild(0).GetComponent<Text>().text = attackSpeedPlus + "\n" + dif3xASExtend;
			    break;

				//если тип - абилка space
				case 3:
					//берём урон выбранной башни (ставим с учётом пользовательских бонусов)
					float damageBonusSpace = PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) + 
						PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1);

					//если уже был куплен бонус с самолётами
					int idTypePlaneSpace=0;

					// Finds the highest plane tier with a saved entry by walking ids 1, 2, ...
					// until one is missing. With no saved tiers it stays at 0, so planeParametrs
					// must have at least as many entries as there are saved tiers.
					while(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace+1))
					{
						//инкрементим
						idTypePlaneSpace++;
					}

					//если из префа неизвестен id
					int planeCountSpace = 0;
					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						planeCountSpace = PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace) + skillParametrs.planeParametrs[idTypePlaneSpace].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						planeCountSpace = skillParametrs.planeParametrs[idTypePlaneSpace].num;
					}

					//расчитываем урон
					float damageSpace = planeCountSpace * skillParametrs.planeParametrs[idTypePlaneSpace].damage 
						* (1.0f + damageBonusSpace/100);

					//раскидываем значения урона
					type_3_damageText.transform.GetChild(0).GetComponent<Text>().text = damageSpace.ToString();

					//заполняем радиус действия урона
					float radiusSpace = skillParametrs.planeParametrs[idTypePlaneSpace].radius;

					//заполняем компонент
					type_3_radiusText.transform.GetChild(0).GetComponent<Text>().text = radiusSpace.ToString();

					//заполняем время атаки или перезарядки таки образом
					float reactionTimeSpace = skillParametrs.planeParametrs[idTypePlaneSpace].attackTime;

					//заполняем компонент
					type_3_timeReactionText.transform.GetChild(0).GetComponent<Text>().text = reactionTimeSpace.ToString();

					//компонент уровня и опыта не нужен, поэтому отключаем его
        			needXpText.gameObject.SetActive(false);

				// Plane damage is count * per-plane damage * (1 + bonus/100). The count is the
				// saved purchase count plus the tier's base num, or just num if nothing is saved.
				// For example, 2 saved + 1 base = 3 planes, each doing 10 with a 20 bonus, gives 3
				// * 10 * 1.2 = 36.
				break;

				//если тип - улучшение урона space
				case 4:
					//если уже был куплен бонус с самолётами
					int idTypePlaneSpace4=0;

					// Same highest-tier search as in case 3.
					while(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace4+1))
					{
						//инкрементим
						idTypePlaneSpace4++;
					}

					//берём бонусы
					List<float> cashBonus4 = updater.magazine.GetAdditionalBonus(updater);

					//если из префа неизвестен id
					int planeCountSpace4 = 0;
					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace4) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						planeCountSpace4 = PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace4) + skillParametrs.planeParametrs[idTypePlaneSpace4].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						planeCountSpace4 = skillParametrs.planeParametrs[idTypePlaneSpace4].num;
					}

					//расчитываем
			        float damagePlus4 = planeCountSpace4 * skillParametrs.planeParametrs[idTypePlaneSpace4].damage * 
				(1.0f  + (PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

			        // The preview keeps the plane count and tier and changes only the per-tower
			        // damage bonus to cashBonus4[1].
			        float damagePlusAdd = planeCountSpace4 * skillParametrs.planeParametrs[idTypePlaneSpace4].damage * 
				(1.0f  + (cashBonus4[1] + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					//формируем строку
					string dif4 = string.Empty;

					//если разница больше 0 
					if(damagePlusAdd - damagePlus4 >= 0)
					{
						//ставим знак плюса перед разницей
						dif4 = "+"+((int)(100.0f*(damagePlusAdd - damagePlus4))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif4 = ((int)(100.0f*(damagePlusAdd - damagePlus4))/100.0f).ToString();	
					}

					//ставим значения
					type_4_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlus4 + "\n" + dif4;

				// Shows the current damage and the truncated signed change, formatted as in case
				// 2.
				break;

				//если тип улучшения space
				case 5:
					//если уже был куплен бонус с самолётами
					int idTypePlaneSpace5=0;


					// Same highest-tier search. The current tier is compared against the tier
					// picked by updater.GetIdBonus().
					while(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace5+1))
					{
						//инкрементим
						idTypePlaneSpace5++;
					}

					//если из префа неизвестен id
					int planeCountSpace51 = 0;

					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace5) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						planeCountSpace51 = PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, idTypePlaneSpace5) + skillParametrs.planeParametrs[idTypePlaneSpace5].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						planeCountSpace51 = skillParametrs.planeParametrs[idTypePlaneSpace5].num;
					}

					//если из префа неизвестен id
					int planeCountSpace52 = 0;
					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.PlaneBonus, 0, updater.GetIdBonus()) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						planeCountSpace52 = PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, updater.GetIdBonus()) + skillParametrs.planeParametrs[updater.GetIdBonus()].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						planeCountSpace52 = skillParametrs.planeParametrs[updater.GetIdBonus()].num;
					}

					//расчитываем
			        float damagePlusSpace1 = planeCountSpace51 * skillParametrs.planeParametrs[idTypePlaneSpace5].damage * 
				(1.0f  + (PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

			        // The target tier uses its own count, damage and radius but the same bonus
			        // percentage, so the change comes only from the tier data.
			        float damagePlusSpace2 = planeCountSpace52 * skillParametrs.planeParametrs[updater.GetIdBonus()].damage * 
				(1.0f  + (PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					//формируем строку
					string dif5 = string.Empty;

					//если разница больше 0 
					if(damagePlusSpace2 - damagePlusSpace1 >= 0)
					{
						//ставим знак плюса перед разницей
						dif5 = "+"+((int)(100.0f*(damagePlusSpace2 - damagePlusSpace1))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif5 = ((int)(100.0f*(damagePlusSpace2 - damagePlusSpace1))/100.0f).ToString();	
					}

					//ставим значения
					type_5_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlusSpace1 
						+ "\n" + dif5;


					// Radius and attackTime are raw tier values with no bonus applied.
					float r1 = skillParametrs.planeParametrs[idTypePlaneSpace5].radius;
					float r2 = skillParametrs.planeParametrs[updater.GetIdBonus()].radius;

					// A shorter reload gives a negative change here, which shows without a plus
					// sign.
					string difR = string.Empty;

					//если разница больше 0 
					if(r2 - r1 >= 0)
					{
						//ставим знак плюса перед разницей
						difR = "+"+((int)(100.0f*(r2 - r1))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						difR = ((int)(100.0f*(r2 - r1))/100.0f).ToString();	
					}

					// Shows the radius of the current tier, then the change to the chosen tier's
					// radius.
					type_5_radiusText.transform.GetChild(0).GetComponent<Text>().text = r1 
						+ "\n" + difR;


					// Shows the reload time of the current tier, then the change to the chosen
					// tier's reload time.
					float a1 = skillParametrs.planeParametrs[idTypePlaneSpace5].attackTime;
					float a2 = skillParametrs.planeParametrs[updater.GetIdBonus()].attackTime;

					// A difference of zero shows as "+0", as in case 2.
					string difA = string.Empty;

					//если разница больше 0 
					if(a2 - a1 >= 0)
					{
						//ставим знак плюса перед разницей
						difA = "+"+((int)(100.0f*(a2 - a1))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						difA = ((int)(100.0f*(a2 - a1))/100.0f).ToString();	
					}

					// Shows the current reload time on the first line and the change below it.
					type_5_timeReactionText.transform.GetChild(0).GetComponent<Text>().text = a1 
						+ "\n" + difA;	

				// Unlike cases 3 and 7, this case leaves the experience hint as set above.
				break;


				//тип колличества space
				case 6:
					//если бонус был куплен
					int idPlaneBonus6 = updater.GetIdBonus();

					//формируем строку
					string difNum6 = string.Empty;

					//если бонус ещё не изготовился
					if(!updater.GetInfoBuy())
					{
						// Shows one more plane until GetInfoBuy reports the purchase is done.
						// After that the preview shows no change.
						difNum6 = "+1";
					}else
					{
						// A finished purchase shows a change of "0" with no sign.
						difNum6 = "0";
					}

					//если был куплен
					int planeCount = 0;
					// The count comes from the tier chosen by updater, not from the highest saved
					// tier.
					if(PrefManager.HasPref(PrefManager.PlaneBonus, 0, idPlaneBonus6) == true)
					{
						// Saved purchases are added to the tier's base num.
						planeCount = PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, idPlaneBonus6) + skillParametrs.planeParametrs[idPlaneBonus6].num;
					//если ещё нет
					}else
					{
						// If nothing is saved, the tier's base num is the plane count.
						planeCount = skillParametrs.planeParametrs[idPlaneBonus6].num;
					}

					//ставим значения
					type_6_numText.transform.GetChild(0).GetComponent<Text>().text = planeCount 
						+ "\n" + difNum6;

					//текущий урон с учётом бонусов
					float damagePlusSpace61 = planeCount 
						* skillParametrs.planeParametrs[idPlaneBonus6].damage * (1.0f  + 
							(PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) 
							+ PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					// The preview damage is set in one of the two branches below.
					float damagePlusSpace62 = 0;

					// The change in damage equals one plane's damage when an extra plane is still
					// to come, otherwise it is 0. For example, 10 per plane with a 20 bonus gives
					// +12.
					if(!updater.GetInfoBuy())
					{
						// Adds one plane to the current count for the preview.
						damagePlusSpace62 = (planeCount + 1)
							* skillParametrs.planeParametrs[updater.GetIdBonus()].damage * (1.0f  + 
								(PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) 
									+ PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);
					}else
					{
						// After purchase the preview keeps the current count, so the change is 0.
						damagePlusSpace62 = planeCount 
							* skillParametrs.planeParametrs[updater.GetIdBonus()].damage * (1.0f  + 
								(PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, towerId) 
									+ PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);
					}

					//формируем строку разницы урона
					string dif6 = string.Empty;

					//если разница больше 0 
					if(damagePlusSpace62 - damagePlusSpace61 >= 0)
					{
						//ставим знак плюса перед разницей
						dif6 = "+"+((int)(100.0f*(damagePlusSpace62 - damagePlusSpace61))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif6 = ((int)(100.0f*(damagePlusSpace62 - damagePlusSpace61))/100.0f).ToString();	
					}

					//ставим значения
					type_6_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlusSpace61 
						+ "\n" + dif6;

					// Shows the current plane damage and the truncated signed change.
					break;

				//если тип - абилка ракет
				case 7:

					//берём урон выбранной башни (ставим с учётом пользовательских бонусов)
					float damageBonusSpace7 = PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) + 
						PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1);

					//если уже был куплен бонус с ракетами
					int idTypeRocketSpace7=0;

					// Same as case 3, but using rocket tiers and rocket bonuses.
					while(PrefManager.HasPref(PrefManager.RocketBonus, 0, idTypeRocketSpace7+1))
					{
						//инкрементим
						idTypeRocketSpace7++;
					}

					//если из префа неизвестен id
					int rocketCountSpace7 = 0;

					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.RocketBonus, 0, idTypeRocketSpace7) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						rocketCountSpace7 = PrefManager.GetIntPref(PrefManager.RocketBonus, 0, idTypeRocketSpace7) + skillParametrs.rocketParametrs[idTypeRocketSpace7].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						rocketCountSpace7 = skillParametrs.rocketParametrs[idTypeRocketSpace7].num;
					}

					//расчитываем урон
					float damageSpace7 = rocketCountSpace7 * skillParametrs.rocketParametrs[idTypeRocketSpace7].damage 
						* (1.0f + damageBonusSpace7/100);

					//раскидываем значения урона
					type_7_damageText.transform.GetChild(0).GetComponent<Text>().text = damageSpace7.ToString();

					//заполняем радиус действия урона
					float radiusSpace7 = skillParametrs.rocketParametrs[idTypeRocketSpace7].radius;

					//заполняем компонент
					type_7_radiusText.transform.GetChild(0).GetComponent<Text>().text = radiusSpace7.ToString();

					//заполняем время атаки или перезарядки таки образом
					float reactionTimeSpace7 = skillParametrs.rocketParametrs[idTypeRocketSpace7].attackTime;

					//заполняем компонент
					type_7_timeReactionText.transform.GetChild(0).GetComponent<Text>().text = reactionTimeSpace7.ToString();

					//компонент уровня и опыта не нужен, поэтому отключаем его
					needXpText.gameObject.SetActive(false);

					// Rocket damage is count * per-rocket damage * (1 + RocketDamageBonus/100).
					break;

				//если тип улучшения урона ракет
				case 8:
					//если уже был куплен бонус с ракетами
					int idTypeRocketSpace8=0;

					// Same highest-tier search as case 4, over RocketBonus.
					while(PrefManager.HasPref(PrefManager.RocketBonus, 0, idTypeRocketSpace8+1))
					{
						//инкрементим
						idTypeRocketSpace8++;
					}

					//получаем бонусы
					List<float> cashBonus8 = updater.magazine.GetAdditionalBonus(updater);

					//если из префа неизвестен id
					int rocketCountSpace8 = 0;

					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.RocketBonus, 0, idTypeRocketSpace8) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						rocketCountSpace8 = PrefManager.GetIntPref(PrefManager.RocketBonus, 0, idTypeRocketSpace8) + skillParametrs.rocketParametrs[idTypeRocketSpace8].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						rocketCountSpace8 = skillParametrs.rocketParametrs[idTypeRocketSpace8].num;
					}

					//расчитываем
					float damagePlus8 = rocketCountSpace8 * skillParametrs.rocketParametrs[idTypeRocketSpace8].damage * 
						(1.0f  + (PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					// Only the per-tower bonus changes, to cashBonus8[1]. The count and tier stay
					// the same.
					float damagePlusAdd8 = rocketCountSpace8 * skillParametrs.rocketParametrs[idTypeRocketSpace8].damage * 
						(1.0f  + (cashBonus8[1] + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					//формируем строку
					string dif8 = string.Empty;

					//если разница больше 0 
					if(damagePlusAdd8 - damagePlus8 >= 0)
					{
						//ставим знак плюса перед разницей
						dif8 = "+"+((int)(100.0f*(damagePlusAdd8 - damagePlus8))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif8 = ((int)(100.0f*(damagePlusAdd8 - damagePlus8))/100.0f).ToString();	
					}

					//ставим значения
					type_8_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlus8 + "\n" + dif8;

					// Shows the current rocket damage and the truncated signed change.
					break;

				//если тип улучшения ракет
				case 9:
					//если уже был куплен бонус с ракетами
					int idTypeRocketSpace9=0;

					// Same as case 5, comparing the highest saved rocket tier with the chosen one.
					while(PrefManager.HasPref(PrefManager.RocketBonus, 0, idTypeRocketSpace9+1))
					{
						//инкрементим
						idTypeRocketSpace9++;
					}

					//если из префа неизвестен id
					int rocketCountSpace91 = 0;

					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.RocketBonus, 0, idTypeRocketSpace9) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						rocketCountSpace91 = PrefManager.GetIntPref(PrefManager.RocketBonus, 0, idTypeRocketSpace9) + skillParametrs.rocketParametrs[idTypeRocketSpace9].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						rocketCountSpace91 = skillParametrs.rocketParametrs[idTypeRocketSpace9].num;
					}

					//если из префа неизвестен id
					int rocketCountSpace92 = 0;

					//если бонус был куплен до этого
					if(PrefManager.HasPref(PrefManager.RocketBonus, 0, updater.GetIdBonus()) == true)
					{
						//то берём id того что был куплен + +1 идно скрипта "GameBonus"
						rocketCountSpace92 = PrefManager.GetIntPref(PrefManager.RocketBonus, 0, updater.GetIdBonus()) + skillParametrs.rocketParametrs[updater.GetIdBonus()].num;
					//если бонус ещё не был куплен
					}else
					{
						//то берём значение по умолчанию
						rocketCountSpace92 = skillParametrs.rocketParametrs[updater.GetIdBonus()].num;
					}

					//расчитываем
					float damagePlusSpace91 = rocketCountSpace91 * skillParametrs.rocketParametrs[idTypeRocketSpace9].damage * 
						(1.0f  + (PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					// The bonus percentage is the same on both sides, so only the tier data
					// differs.
					float damagePlusSpace92 = rocketCountSpace92 * skillParametrs.rocketParametrs[updater.GetIdBonus()].damage * 
						(1.0f  + (PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) + PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					//формируем строку
					string dif91 = string.Empty;

					//если разница больше 0 
					if(damagePlusSpace92 - damagePlusSpace91 >= 0)
					{
						//ставим знак плюса перед разницей
						dif91 = "+"+((int)(100.0f*(damagePlusSpace92 - damagePlusSpace91))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif91 = ((int)(100.0f*(damagePlusSpace92 - damagePlusSpace91))/100.0f).ToString();	
					}

					//ставим значения
					type_9_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlusSpace91 + "\n" + dif91;


					// Radius has no bonus applied.
					float r91 = skillParametrs.rocketParametrs[idTypeRocketSpace9].radius;
					float r92 = skillParametrs.rocketParametrs[updater.GetIdBonus()].radius;

					// A negative difference shows without a plus sign.
					string difR9 = string.Empty;

					//если разница больше 0 
					if(r92 - r91 >= 0)
					{
						//ставим знак плюса перед разницей
						difR9 = "+"+((int)(100.0f*(r92 - r91))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						difR9 = ((int)(100.0f*(r92 - r91))/100.0f).ToString();	
					}

					// Shows the radius of the current tier, then the change to the chosen tier's
					// radius.
					type_9_radiusText.transform.GetChild(0).GetComponent<Text>().text = r91 
						+ "\n" + difR9;


					// Shows the attack time of the current tier, then the change to the chosen
					// tier's attack time.
					float a91 = skillParametrs.rocketParametrs[idTypeRocketSpace9].attackTime;
					float a92 = skillParametrs.rocketParametrs[updater.GetIdBonus()].attackTime;

					// A difference of zero shows as "+0".
					string difA9 = string.Empty;

					//если разница больше 0 
					if(a92 - a91 >= 0)
					{
						//ставим знак плюса перед разницей
						difA9 = "+"+((int)(100.0f*(a92 - a91))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						difA9 = ((int)(100.0f*(a92 - a91))/100.0f).ToString();	
					}

					// Shows the current attack time on the first line and the change below it.
					type_9_timeReactionText.transform.GetChild(0).GetComponent<Text>().text = a91 
						+ "\n" + difA9;	

					// Like case 5, this case leaves the experience hint alone.
					break;


				//тип колличества ракет
				case 10:
					//если бонус был куплен
					int idRocketBonus10 = updater.GetIdBonus();

					//формируем строку
					string difNum10 = string.Empty;

					//если бонус ещё не изготовился
					if(!updater.GetInfoBuy())
					{
						// Shows one more rocket until the purchase is reported done.
						difNum10 = "+1";
					}else
					{
						// Once bought, the count change is shown as "0".
						difNum10 = "0";
					}

					//если был куплен
					int rocketCount10 = 0;
					// Reads the count for the tier chosen by updater.
					if(PrefManager.HasPref(PrefManager.RocketBonus, 0, idRocketBonus10) == true)
					{
						// Saved purchases are added to the tier's base num.
						rocketCount10 = PrefManager.GetIntPref(PrefManager.RocketBonus, 0, idRocketBonus10) + skillParametrs.rocketParametrs[idRocketBonus10].num;
					//если ещё нет
					}else
					{
						// If nothing is saved, the tier's base num is the rocket count.
						rocketCount10 = skillParametrs.rocketParametrs[idRocketBonus10].num;
					}

					//ставим значения
					type_10_numText.transform.GetChild(0).GetComponent<Text>().text = rocketCount10 
						+ "\n" + difNum10;

					//текущий урон с учётом бонусов
					float damagePlusSpace101 = rocketCount10 
						* skillParametrs.rocketParametrs[idRocketBonus10].damage 
							* (1.0f  + (PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) 
								+ PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);

					// The preview damage is set in one of the two branches below.
					float damagePlusSpace102 = 0;

					// The preview adds one rocket only while the purchase is not yet done.
					if(!updater.GetInfoBuy())
					{
						// Adds one rocket to the current count for the preview.
						damagePlusSpace102 = (rocketCount10 + 1)
							* skillParametrs.rocketParametrs[updater.GetIdBonus()].damage * (1.0f  + 
								(PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) + 
									PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);
					}else
					{
						// After purchase the preview keeps the current count, so the change is 0.
						damagePlusSpace102 = rocketCount10
							* skillParametrs.rocketParametrs[updater.GetIdBonus()].damage * (1.0f  + 
								(PrefManager.GetFloatPref(PrefManager.RocketDamageBonus, towerId) + 
								PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1))/100);
					}

					//формируем строку разницы урона
					string dif10 = string.Empty;

					//если разница больше 0 
					if(damagePlusSpace102 - damagePlusSpace101 >= 0)
					{
						//ставим знак плюса перед разницей
						dif10 = "+"+((int)(100.0f*(damagePlusSpace102 - damagePlusSpace101))/100.0f).ToString();
					}else
					{
						//формируем без знака плюса для отрицательных значений
						dif10 = ((int)(100.0f*(damagePlusSpace102 - damagePlusSpace101))/100.0f).ToString();	
					}

					//ставим значения
					type_10_damageText.transform.GetChild(0).GetComponent<Text>().text = damagePlusSpace101 
						+ "\n" + dif10;

					// Shows the current rocket damage and the truncated signed change.
					break;

				//если тип - double damage axe
				case 11:

					// The shared text is cleared so the description shows only inside this kind's
					// own field.
					descriptionText.text = string.Empty;
					// This reads the localized text, not descriptionText, which was just cleared.
					type_11_descText.text = descriptionLocalText.text; 

					// Only case 11 hides the experience hint. Case 12 keeps whatever the earlier
					// updater check set.
					needXpText.gameObject.SetActive(false);
				break;

				//если тип - double AS axe
				case 12:

					// The shared text is cleared so the description shows only inside this kind's
					// own field.
					descriptionText.text = string.Empty;
					// The text comes from the localized source, as in case 11.
					type_12_descText.text = descriptionLocalText.text; 

				// The experience hint keeps whatever the earlier updater check set.
				break;

				//если тип - all towers axe
				case 13:

					// The shared text is cleared so the description shows only inside this kind's
					// own field.
					descriptionText.text = string.Empty;
					// The text comes from the localized source, as in case 11.
					type_13_descText.text = descriptionLocalText.text; 

					//необходимый опыт
					needXpText.gameObject.SetActive(true);

					// The cost comes from the first shop element, not from updater, and the hint
					// is shown even if the player has enough experience. magazineTower must be set
					// and must have at least one element.
					needXpText.transform.GetChild(0).GetComponent<Text>().text = magazineTower.magazineElement[0].GetExpirience().ToString(); 
				break;
			}
    }   
}
