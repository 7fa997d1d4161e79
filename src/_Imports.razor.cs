namespace MitaLix.Common.Client.Blazor.Components   {   public class _Imports      {      protected void Execute() { }   } }
