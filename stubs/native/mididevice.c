/* Stand-in for the MIDI plug-in's native part: getMidiConnectedCount answers how many keyboards
   the device stand-in (stubs/Midi) has connected, which it sets through setMidiConnectedCount. */
static int connectedCount;

void setMidiConnectedCount(int count) { connectedCount = count; }

int getMidiConnectedCount(void) { return connectedCount; }
