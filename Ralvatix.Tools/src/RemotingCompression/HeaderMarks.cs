namespace Ralvatix.Tools.RemotingCompression {
    /// <summary>
    /// ヘッダーマークを集めたクラス
    /// </summary>
    class HeaderMarks {
        /// <summary>
        /// 圧縮有効が有効かどうかをサーバに伝えるキーに使うマーク
        /// </summary>
        public const string CompressionEnabled = "CompEnabled";

        /// <summary>
        /// 圧縮対象かどうかをサーバが伝えるキーに使うマーク
        /// </summary>
        public const string CompressionSupported = "CompSupported";
    }
}
