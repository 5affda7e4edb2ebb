/*
 * Holds a list of search filters and a list of valid lengths, both starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchFilterGroup
{
    public List<SearchFilter> filters;
    public List<int> validLengths;

    public SearchFilterGroup()
    {
        filters = new List<SearchFilter>();
        validLengths = new List<int>();
    }
}
