using System.Collections.Generic;

namespace ObneVio
{
    /// <summary>
    /// Anything that can list lines of information for the InfoStage.
    /// </summary>
    public interface iInfoData
    {
        /// <summary>
        /// Lines of information to show.
        /// </summary>
        List<string> Info();
    }
}
