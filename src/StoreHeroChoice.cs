/*
 * Holds one group of hero buttons so SelectHero can clear every check mark before setting its own.
 */
using UN = UnityEngine;

public class StoreHeroChoice : UN.MonoBehaviour
{

    public StoreButtonHero[] buttons;

    public void ClearHeroChoice()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].iconCheck.SetActive(false);
        }
    }
}
