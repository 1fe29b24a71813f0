using UnityEngine;
using UnityEngine.UI;

public class UIObjective : MonoBehaviour {

    public Text description;  //Text to show the description of the objective
    public Text gems;  //Text to show gems reward
    public CanvasGroup canvasGroup;  //Canvas group to fade out if complete
    [Range(0,1)]
    public float completedFade;  //Fade amount
    private Objective obj;  //The objective to represent

    //Initialisation
    public void Init(Objective objective)
    {
        // Stored first because UpdateDescription reads obj.
        obj = objective;
        UpdateDescription();
        gems.text = objective.gemsReward.ToString();
        SetCompleted(objective.Completed());
    }

    //Update the objective description 
    public void UpdateDescription()
    {
        if (obj != null)
        {
            description.text = obj.GetDescription();
        }
    }

    //Sets whether the objective has been completed or not
    //Fades the object out when complete
    public void SetCompleted(bool completed)
    {
        // Completed objectives use completedFade as alpha; for example, 0.4 shows them at 40%
        // opacity. Incomplete ones are fully opaque.
        canvasGroup.alpha = completed ? completedFade : 1;
    }
}
