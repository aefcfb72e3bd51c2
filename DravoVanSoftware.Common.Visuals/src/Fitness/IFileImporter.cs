using System;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    /// <summary>
    /// Imports one kind of file, chosen by its extension.
    /// </summary>
    public interface IFileImporter : IDataImporter
    {
        Guid Id { get; }
        string Name { get; }

        /// <summary>
        /// The extension of the files it reads, without the dot.
        /// </summary>
        string FileExtension { get; }

        Image Image { get; }
    }
}
