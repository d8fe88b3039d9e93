/*
 * Drives digging and dumping sounds from the MeshDigger on the same object by comparing its dig
 * state with last frame's. On a change it ends the loop of the state being left and starts the
 * loop of the state entered. While depositing, the dump loop is ended early once the load falls
 * below half.
 */
using UnityEngine;

public class MeshDiggerAudioController : MonoBehaviour {

    public StartLoopStopScript audioScript_Digging;
    public StartLoopStopScript audioScript_Dumping;

    private DigState prevDigState = DigState.IDLE;
    private bool dumpingEnded = false;

    void Update() {
        MeshDigger meshDigger = GetComponent<MeshDigger>();
        DigState digState = meshDigger.GetDigState();
        if (digState != prevDigState) {
            //state changed
            if (prevDigState == DigState.DIGGING && audioScript_Digging != null) {
                audioScript_Digging.PlayEnd();
            }
            // dumpingEnded keeps the dump end sound from playing twice after the early end below
            // half load has already played it.
            if (prevDigState == DigState.DEPOSITING && !dumpingEnded) {
                if (audioScript_Dumping != null) {
                    audioScript_Dumping.PlayEnd();
                }
                dumpingEnded = true;
            }

            switch (digState) {
                case DigState.IDLE:
                    break;
                case DigState.DIGGING:
                    if (audioScript_Digging != null) {
                        audioScript_Digging.PlayStartAndLoop();
                    }
                    break;
                case DigState.DEPOSITING:
                    if (audioScript_Dumping != null) {
                        audioScript_Dumping.PlayStartAndLoop();
                    }
                    dumpingEnded = false;
                    break;
            }
            prevDigState = digState;
        } else {
            if (prevDigState == DigState.DEPOSITING && !dumpingEnded) {
                // Example: a relative load of 0.4 ends the dump sound while the state still reads
                // DEPOSITING.
                if (meshDigger.GetRelativeLoadedAmount() < 0.5f) {
                    if (audioScript_Dumping) {
                        audioScript_Dumping.PlayEnd();
                    }
                    dumpingEnded = true;
                }
            }
        }
    }
}
