/*
 * Fills one row of five stat bars for a religion. Each stat, read as a 0 to 1 fraction, sets a
 * sprite's fill amount and a floored percentage label. Every bar is tinted in the religion's
 * colour over a darker, fully opaque background.
 */
using UnityEngine;

public class ReligionBar : MonoBehaviour {

    [SerializeField] private UILabel religionLabel;
    [SerializeField] private UISprite strengthSprite;
    [SerializeField] private UISprite strengthBackground;
    [SerializeField] private UILabel strengthLabel;
    [SerializeField] private UISprite happinessSprite;
    [SerializeField] private UISprite happinessBackground;
    [SerializeField] private UILabel happinessLabel;
    [SerializeField] private UISprite knowledgeSprite;
    [SerializeField] private UISprite knowledgeBackground;
    [SerializeField] private UILabel knowledgeLabel;
    [SerializeField] private UISprite tributeSprite;
    [SerializeField] private UISprite tributeBackground;
    [SerializeField] private UILabel tributeLabel;
    [SerializeField] private UISprite publicitySprite;
    [SerializeField] private UISprite publicityBackground;
    [SerializeField] private UILabel publicityLabel;

    /// <summary>
    /// Holds the data last passed in. It is only read inside UpdateValues.
    /// </summary>
    private ReligionData data;

    public void UpdateValues(string _name, ReligionData _data, Color _color) {

        religionLabel.text = _name;
        religionLabel.color = _color;

        data = _data;
        strengthSprite.fillAmount = data.strength;
        // The label floors the percentage instead of rounding it. For example, 0.456 becomes 45.6
        // and shows as "45".
        strengthLabel.text = Mathf.FloorToInt(data.strength * 100).ToString();
        strengthSprite.color = _color;
        // Multiplying the colour by 0.3 also scales its alpha, so the next line sets alpha back to
        // full. For example, (1, 0.5, 0, 1) becomes (0.3, 0.15, 0, 1).
        Color darkerColor = _color * 0.3f;
        darkerColor.a = 1.0f;
        strengthBackground.color = darkerColor;

        happinessSprite.fillAmount = data.happiness;
        happinessLabel.text = Mathf.FloorToInt(data.happiness * 100).ToString();
        happinessSprite.color = _color;
        // The same darker colour is worked out again for each stat's background.
        darkerColor = _color * 0.3f;
        darkerColor.a = 1.0f;
        happinessBackground.color = darkerColor;

        knowledgeSprite.fillAmount = data.knowledge;
        knowledgeLabel.text = Mathf.FloorToInt(data.knowledge * 100).ToString();
        knowledgeSprite.color = _color;
        darkerColor = _color * 0.3f;
        darkerColor.a = 1.0f;
        knowledgeBackground.color = darkerColor;

        tributeSprite.fillAmount = data.tribute;
        tributeLabel.text = Mathf.FloorToInt(data.tribute * 100).ToString();
        tributeSprite.color = _color;
        darkerColor = _color * 0.3f;
        darkerColor.a = 1.0f;
        tributeBackground.color = darkerColor;

        publicitySprite.fillAmount = data.publicity;
        publicityLabel.text = Mathf.FloorToInt(data.publicity * 100).ToString();
        publicitySprite.color = _color;
        darkerColor = _color * 0.3f;
        darkerColor.a = 1.0f;
        publicityBackground.color = darkerColor;
    }
}
