/*
 * Builds the client-side compression sink for a .NET Remoting channel, using a compression
 * threshold read from configuration properties. CreateSink first builds the rest of the provider
 * chain through Next and then wraps the resulting sink with a CompressionClientChannelSink that
 * carries the threshold. The parameterless constructor leaves the threshold at 0.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace Ralvatix.Tools.RemotingCompression {
    /// <summary>
    /// 圧縮クライアントチャンネルシンクプロバイダ
    /// </summary>
    public class CompressionClientChannelSinkProvider : IClientChannelSinkProvider {
        #region プライベート定数フィールド

        /// <summary>
        /// 圧縮実行閾値
        /// </summary>
        private readonly int m_compressionThreshold;

        #endregion プライベート定数フィールド

        #region パブリックコンストラクタ

        /// <summary>
        /// <see cref="CompressionClientChannelSinkProvider" />コンストラクタ
        /// </summary>
        public CompressionClientChannelSinkProvider() {
        }


        /// <summary>
        /// <see cref="CompressionClientChannelSinkProvider" />コンストラクタ
        /// </summary>
        /// <param name="properties">コンフィグファイルのプロパティ</param>
        /// <param name="contextData">コンテキストプロパティ</param>
        public CompressionClientChannelSinkProvider(IDictionary properties, ICollection contextData) {
            // Only the "compressionThreshold" key is used and other keys are ignored; a non-string
            // key or a non-numeric value throws here.
            foreach (DictionaryEntry entry in properties) {
                string key = (string)entry.Key;
                switch (key) {
                    case "compressionThreshold":
                        // 圧縮実行閾値プロパティ
                        m_compressionThreshold = Convert.ToInt32(entry.Value);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion パブリックコンストラクタ

        #region パブリック関数

        /// <summary>
        /// 得られたトランスポート情報をもとに
        /// <see cref="CompressionClientChannelSink" />
        /// を生成する
        /// </summary>
        /// <param name="channel">トランスポート情報</param>
        /// <param name="url">対象オブジェクトのURL</param>
        /// <param name="remoteChannelData">対象オブジェクトのチャンネル情報</param>
        /// <returns>
        /// シンクチェーンの最初のシンク
        /// </returns>
        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData) {
            // The sinks after this one are created first, because the compression sink is built
            // around its successor; when this is the last provider, the sink gets a null next.
            IClientChannelSink nextSink = null;
            if (this.Next != null) {
                nextSink = Next.CreateSink(channel, url, remoteChannelData);
                // If a later provider declines to create a sink, this provider declines as well,
                // so no compression sink is built without its successor.
                if (nextSink == null)
                    return null;
            }

            return new CompressionClientChannelSink(nextSink, this.m_compressionThreshold);
        }

        #endregion パブリック関数

        #region パブリックプロパティ

        /// <summary>
        /// シンクチェーンの next
        /// </summary>
        public IClientChannelSinkProvider Next { get; set; }

        #endregion パブリックプロパティ
    }
}
