/*
 * Adds one public string constant to the partial StaticText class.
 */
using UnityEngine;

namespace Stage
{
  public partial class StaticText
    {
        public const string None = "$none";
    }
   
}
