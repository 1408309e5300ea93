/*
 * Draws a pie chart out of filled sprites, where each value is a fraction of a full turn. Create
 * clones the reference sprite once per data entry. Each slice is rotated by the sum of the values
 * before it, so the slices follow one another around the circle. UpdateChart reuses those slices
 * with new data, and it needs Create to have run first because items stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieChart : MonoBehaviour {

    [SerializeField] private UISprite refSprite;

    private List<PieChartItem> items;

    public void UpdateChart(List<PieChartData> _dataList) {
        float startValue = 0.0f;
        // This loop runs over the existing items, so _dataList must have at least as many entries
        // as the list first passed to Create.
        for(int i = 0; i < items.Count; i++) {

            items[i].Update(startValue, _dataList[i]);
            startValue += _dataList[i].value;
        }
    }

    public void Create(List<PieChartData> _dataList) {
        // Only the first call builds slices. A later call returns at once, even if its list has a
        // different length.
        if(items != null)
            return;
        items = new List<PieChartItem>();
        float startValue = 0.0f;
        for(int i = 0; i < _dataList.Count; i++) {

            UISprite sprite = Instantiate(refSprite) as UISprite;
            sprite.transform.parent = transform;
            sprite.transform.localScale = Vector3.one;
            sprite.transform.localPosition = Vector3.zero;
            // Each clone gets a higher depth than the one before, so later slices draw above
            // earlier ones.
            sprite.depth += i + 1;
            items.Add(new PieChartItem(_dataList[i], sprite));
            items[items.Count-1].Update(startValue);
            startValue += _dataList[i].value;
        }
    }
}

public class PieChartData {
    public float value;
    public Color color;
}

public class PieChartItem {
    public PieChartData data;
    public UISprite sprite;

    public PieChartItem(PieChartData _data, UISprite _sprite) {
        data = _data;
        sprite = _sprite;
    }

    public void Update(float _startValue, PieChartData _data = null) {
        if(_data != null)
            data = _data;
        if(sprite != null) {
            sprite.color = data.color;
            sprite.fillAmount = data.value;
            // The start value is turned into a negative z rotation. For example, a start of 0.25
            // gives -90 degrees.
            sprite.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -_startValue * 360);
        }
    }

}
