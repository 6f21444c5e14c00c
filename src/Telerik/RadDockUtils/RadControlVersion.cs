/*
 * Reads the name and version of the executing assembly once, in the constructor, and formats the
 * version through tokens. The tokens $m, $n, $b and $r, in any case, become major, minor, build
 * and revision; all other text is kept. Implementing IFormattable lets string.Format pass a format
 * such as {0:$m.$n.$b} straight to ToString.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;


using Telerik.WebControls.Ide.Common.RadDock;

namespace Telerik.RadDockUtils
{
    /// <summary>
    /// This class provides acces to controls version information
    /// </summary>
    public class ControlVersion: IFormattable
    {
         private Version assemblyVersion;
         private string assemblyName;

        private Regex _regex = new Regex(@"(\$[mnbr])", RegexOptions.IgnoreCase );


		public ControlVersion(  )
        {

            Assembly asm = Assembly.GetExecutingAssembly();

          
            string full = asm.FullName;
            assemblyVersion = new Version(  Regex.Match(full, @"(?<=Version=)(\d+\.\d+\.\d+\.\d+)").Value );

            // The first run of word characters and dots followed by a comma is the simple assembly
            // name.
            assemblyName =  Regex.Match(full, @"([\.\w]+)(?=,)").Value ;


        }
        public string  AssemblyName
        {
            get
            {
                return assemblyName;
            }
        }
        #region Frequently Used Version Formats
        /// <summary>
        /// The "Major.Minor" format
        /// </summary>
        public string MajorMinor
        {
            get
            {
                return ToString("$m.$n");
            }
        }
        
        /// <summary>
        /// The "Major.Minor.Build" format
        /// </summary>
        public string MajorMinorBuild
        {
            get
            {
                return ToString("$m.$n.$b");
            }
        }

        /// <summary>
        /// The "Major_Minor" format
        /// </summary>
        public string MajorMinorAsUrl
        {
            get
            {
                return ToString("$m_$n");
            }
        }

        /// <summary>
        /// The "Major_Minor_Build" format
        /// </summary>
        public string MajorMinorBuildAsUrl
        {
            get
            {
                return ToString("$m_$n_$b");
            }
        }

        #endregion

        public override string ToString()
        {
            return ToString( "$m.$n.$b.$r", null );    
            
        }
        
        public string ToString(string format)
        {
            return ToString( format, null );
        }
        
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _regex.Replace(format, new MatchEvaluator(MatchEval));
        }
        
        private string MatchEval(Match m)
        {
            switch( m.Value.ToLower() )
            {
                case "$m": return  assemblyVersion.Major.ToString();
                case "$n": return  assemblyVersion.Minor.ToString();
                case "$b": return  assemblyVersion.Build.ToString();
                case "$r": return  assemblyVersion.Revision.ToString();
                default: return m.Value;
            }
        }
    }
}
