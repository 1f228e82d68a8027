namespace BelrorixVoice.Interface
{
    /// <summary>
    /// Contract for the voice engine: reports initialization and audio errors, switches recognition
    /// on or off, and rebinds the microphone.
    /// </summary>
    public interface IBelrorixVoice
    {
        /// <summary>
        /// 音声操作 初期化
        /// </summary>
        bool IsInitEngine { get; set; }

        /// <summary>
        /// 音声操作 Audioデバイス異常時
        /// </summary>
        bool IsAudioDeviceError { get; set; }

        /// <summary>
        /// 音声操作 開始/停止
        /// </summary>
        void StartOrStop();

        /// <summary>
        /// 音声操作 現在のオーディオデバイスをセット
        /// </summary>
        void SetInputToDefaultAudioDevice();
    }
}
