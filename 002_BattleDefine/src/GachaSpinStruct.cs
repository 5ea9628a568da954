/// <summary>
/// Carries the parameters of one gacha draw: control id, step number, draw count, currency, item
/// id, and flags for a single spin, a discount and a fixed draw. The constructor copies each
/// argument into its matching field.
/// </summary>
public class GachaSpinStruct
{
    public string gacha_control_id;

    public string step_no;

    public uint times;

    public string currency;

    public string item_id;

    public bool is_one_spin;

    public bool is_discount;

    public bool is_fixed;

    public GachaSpinStruct(string a_gacha_control_id, string a_step_no, uint a_times, string a_currency, string a_item_id, bool a_is_one_spin, bool a_is_discount, bool a_is_fixed)
    {
        this.gacha_control_id = a_gacha_control_id;
        this.step_no = a_step_no;
        this.times = a_times;
        this.currency = a_currency;
        this.item_id = a_item_id;
        this.is_one_spin = a_is_one_spin;
        this.is_discount = a_is_discount;
        this.is_fixed = a_is_fixed;
    }
}
