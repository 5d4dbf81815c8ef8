/// <summary>
/// 効果音の番号（SoundManager の音リストの位置）
/// </summary>
public class MasterAudio {
    public const int Ct_butoontap2 = 0; // タップ音
    public const int Ct_timing = 8;     // 報酬の音
}
