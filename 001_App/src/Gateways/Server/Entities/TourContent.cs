using System.Collections.Generic;
using System.Linq;

namespace App.Gateways.Server.Entities
{
    /// <summary>
    /// Информация о контенте
    /// </summary>
    public class TourContent
    {
        /// <summary>
        /// Id
        /// </summary>
        public int Id;
        /// <summary>
        /// Разрешение
        /// </summary>
        public int Resolution;
        /// <summary>
        /// Общий размер
        /// </summary>
        public long TotalSize;
        /// <summary>
        /// Файлы
        /// </summary>
        public IEnumerable<ContentItem> Files;

        public override string ToString()
        {
            // Throws if Files is null; Count enumerates the whole sequence each call.
            return $"TourContent : Id : {Id} | Res : {Resolution} | Size : {TotalSize} | FilesCount : {Files.Count()}";
        }
    }
}
