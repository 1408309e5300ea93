/// <summary>
/// Holds three float slots, for religion, expansion and income, addressed by the int constants or
/// the IDS enum. It counts how many init and append calls filled them, so getAverage can divide the
/// summed values by that count.
/// </summary>
public class Params
{
    public enum IDS{RELIGION, EXPANSION, INCOME};

    public const int RELIGION = 0;
    public const int EXPANSION = 1;
    public const int INCOME = 2;

    public float[] values;
    protected int sumCnt;

    public Params()
    {
        values = new float[3];
    }

    public void init(float religion, float expansion, float income)
    {
        values[RELIGION] = religion;
        values[EXPANSION] = expansion;
        values[INCOME] = income;
        sumCnt += 1;
    }

    /// <summary>
    /// Adds another instance's values slot by slot and counts the addition toward the average.
    /// </summary>
    public void append(Params par)
    {
        values[RELIGION] += par.getVal(RELIGION);
        values[EXPANSION] += par.getVal(EXPANSION);
        values[INCOME] += par.getVal(INCOME);
        sumCnt += 1;
    }

    public float getVal(int paramID)
    {
        return values[paramID];
    }

    public float getVal(IDS paramID) { return values[(int)paramID]; }

    public float getAverage(int paramID)
    {
        return values[paramID] / sumCnt;
    }

    public int[] getAllParams()
    {
        int[] paramArray = new int[3];

        paramArray[0] = RELIGION;
        paramArray[1] = EXPANSION;
        paramArray[2] = INCOME;

        return paramArray;
    }
}
