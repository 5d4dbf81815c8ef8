/// <summary>
/// 効果音の番号（SoundManager の音リストの位置）
/// </summary>
public enum SEKind {
    BallKialinHikariName = 14, // ボール同士がぶつかった音
}
