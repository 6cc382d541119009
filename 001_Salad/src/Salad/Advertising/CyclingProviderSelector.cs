/*
 * Cycles through the given provider list in order, moving one past the current provider and
 * wrapping to the first. An empty list gives null.
 */
using System.Collections.Generic;

namespace Salad.Advertising
{
    public class CyclingProviderSelector : IProviderSelector
    {
        public AdProvider SelectNext(List<AdProvider> providers, AdProvider current)
        {
            if (providers.Count > 0)
            {
                if (current == null)
                {
                    current = providers[0];
                }
                else
                {
                    // IndexOf returns -1 for a provider not in the list, so selection restarts at
                    // index 0. Example: three providers with current at index 2 gives 3, which
                    // wraps to 0.
                    int index = providers.IndexOf(current) + 1;
                    if (index >= providers.Count)
                    {
                        index = 0;
                    }
                    current = providers[index];
                }

                return current;
            }

            return null;
        }
    }
}
