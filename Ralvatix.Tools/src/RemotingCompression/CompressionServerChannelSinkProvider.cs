/*
 * Builds the server-side compression sink for a .NET Remoting channel, using a compression
 * threshold read from configuration properties. CreateSink builds the later sinks through Next
 * first and then wraps them in a CompressionServerChannelSink with that threshold. GetChannelData
 * adds nothing to the channel data.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace Ralvatix.Tools.RemotingCompression {
    /// <summary>
    /// 圧縮サーバーチャンネルシンクプロバイダ
    /// </summary>
    public class CompressionServerChannelSinkProvider : IServerChannelSinkProvider {
        #region プライベート定数フィールド

        /// <summary>
        /// 圧縮実行閾値
        /// </summary>
        private readonly int m_compressionThreshold;

        #endregion プライベート定数フィールド

        #region パブリックコンストラクタ

        /// <summary>
        /// <see cref="CompressionServerChannelSinkProvider" />コンストラクタ
        /// </summary>
        /// <param name="properties">コンフィグファイルのプロパティ</param>
        /// <param name="providerData">各シンクの情報</param>
        public CompressionServerChannelSinkProvider(IDictionary properties, ICollection providerData) {
            // Only "compressionThreshold" is read; other keys are skipped, and a missing key
            // leaves the threshold at 0.
            foreach (DictionaryEntry entry in properties) {
                string key = (string)entry.Key;
                switch (key) {
                    case "compressionThreshold":
                        // 圧縮実行閾値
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
        /// <see cref="CompressionServerChannelSink" />を生成する
        /// </summary>
        /// <param name="channel">トランスポート情報</param>
        /// <returns>シンクチェーンの最初のシンク</returns>
        public IServerChannelSink CreateSink(IChannelReceiver channel) {
            // The successor sink is created first, and the compression sink is placed in front of
            // it.
            IServerChannelSink nextSink = null;
            if (this.Next != null) {
                nextSink = Next.CreateSink(channel);
                // A null from a later provider is passed on, so this provider creates no sink
                // either.
                if (nextSink == null)
                    return null;
            }

            return new CompressionServerChannelSink(nextSink, this.m_compressionThreshold);
        }

        /// <summary>
        /// このシンクプロバイダでサーバ名を登録する処理
        /// </summary>
        /// <param name="channelData">サーバ情報を登録するためのインターフェース</param>
        public void GetChannelData(IChannelDataStore channelData) {
            //サーバが外部へ宣言するデータを必要ならばこのプロバイダで登録する
        }

        #endregion パブリック関数

        #region パブリックプロパティ
        /// <summary>
        /// シンクチェーンの next
        /// </summary>
        public IServerChannelSinkProvider Next { get; set; }
        #endregion
    }
}
