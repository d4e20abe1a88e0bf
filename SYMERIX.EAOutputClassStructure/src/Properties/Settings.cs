/*
 * Saving writes every setting back to itself through the indexer first, so untouched defaults are
 * marked changed and stored by the base Save.
 */
namespace SYMERIX.EAOutputClassStructure.Properties {
    internal sealed partial class Settings {
        /// <summary>
        /// 既定値のままの設定も値を書き直してから保存する（Mono の設定プロバイダーは既定値のままの設定を空で保存するため）
        /// </summary>
        public override void Save() {
            foreach (global::System.Configuration.SettingsProperty property in this.Properties) {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
