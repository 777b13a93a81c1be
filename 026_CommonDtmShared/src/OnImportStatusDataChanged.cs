/*
 * Handler with the EventHandler signature, declared as its own delegate type, so it is not
 * interchangeable with EventHandler.
 */
using System;

namespace CommonDtmShared
{
    public delegate void OnImportStatusDataChanged( object sender, EventArgs e );
}
