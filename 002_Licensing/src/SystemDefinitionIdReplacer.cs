/*
 * Rewrites stored system definition ids in a project settings store: every indexed sound source
 * entry whose id equals one value is set to another.
 */
using Persistence2;
using Geometry;

namespace Licensing
{
    public class SystemDefinitionIdReplacer : IRefreshable3
    {
        private readonly Persistence2.IValueStore projectSettings;
        private readonly string idToBeReplaced;
        private readonly string replacementId;
        public SystemDefinitionIdReplacer(Persistence2.IValueStore projectSettings, string idToBeReplaced, string replacementId)
        {
            ArgumentGuard.ThrowIfNullNamed(projectSettings, "projectSettings");
            ArgumentGuard.ThrowIfNullNamed(idToBeReplaced, "idToBeReplaced");
            ArgumentGuard.ThrowIfNullNamed(replacementId, "replacementId");
            this.projectSettings = projectSettings;
            this.idToBeReplaced = idToBeReplaced;
            this.replacementId = replacementId;
        }
        public void Refresh()
        {
            // A store without the count key yields 0, and nothing is changed.
            int count = this.projectSettings.GetValue("Project.SoundSourcesManager.Count", 0);
            for (int i = 0; i < count; i++)
            {
                // For i = 2 the key is
                // Project.SoundSourcesManager.SoundSource[2].SystemDefinitionDatabaseId.
                string key = string.Format("{0}[{1}].{2}", new object[]
                {
                    "Project.SoundSourcesManager.SoundSource",
                    i,
                    "SystemDefinitionDatabaseId"
                });
                // Every matching entry is replaced, not just the first, and the comparison is an
                // exact, case-sensitive string match.
                if (this.projectSettings.GetValue(key, "") == this.idToBeReplaced)
                {
                    this.projectSettings.SetValue(key, this.replacementId);
                }
            }
        }
    }
}
