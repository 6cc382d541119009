/*
 * Strategy that picks the next ad provider from a list, given the current one.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Salad.Advertising
{
    public interface IProviderSelector
    {
        AdProvider SelectNext(List<AdProvider> providers, AdProvider current);
    }
}
