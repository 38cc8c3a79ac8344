/*
 * Builds a help Uri for a numeric id, and uses 0 when the caller gives none.
 */
using System;

namespace Contracts.Help
{
    public interface IHelpUrlCreator
    {
        Uri HelpUrl(int id = 0);
    }
}
