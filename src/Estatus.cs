/*
 * Runs the player's rhythm attack, the javalinaestatus aim sequence, and the vida and knockback
 * handling. Init must run first: it wires the four audio sources, sets the animator speeds to
 * float.Epsilon and attaches one hitbox object to each hand bone. Each frame, Update counts down
 * the invincibility timer and steps the javalinaestatus states while no rhythm attack runs. It
 * then calls ataqueBasico, whose attack value moves from fade-in through a metronome count-in, a
 * demonstration bar played by MaquinaDeSonido, and an input phase graded against ritmoactual.
 * generarNuevoRitmo builds patterns and tempo as nivel rises, while recibirDano and ganarVida
 * change vida from outside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.UI;
/// <summary>
/// Implements IDano, so other objects deliver hits through recibirDano; all timing uses
/// Time.deltaTime, so it scales with Time.timeScale.
/// </summary>
public class Estatus : MonoBehaviour, IDano
{

    /// <summary>
    /// Passed to uiperso.Init as both current and maximum value; in this class only recibirDano and
    /// ganarVida change it afterwards.
    /// </summary>
    public int vida=5000;
    public RigidbodyFirstPersonController rigidfirst;
    /// <summary>
    /// Seconds over which javalinaestatus 1 moves cantidadzoom and fades in the left-arm layer; it
    /// divides Time.deltaTime, so it must be nonzero.
    /// </summary>
    public float velocidadanimjava=2f;
    /// <summary>
    /// 0 idle, 1 zooming, 2 showing potencia and waiting for Fire1 down, 3 after that press, where
    /// a Fire1 release sets potenapagar; ataqueBasico only starts a rhythm attack while this is 0.
    /// </summary>
    int javalinaestatus=0;
    public float tempoinicio=60f; //bpm
    /// <summary>
    /// Seconds per beat, 60 divided by the bpm plus nivel*bonustempo: 60 bpm at nivel 0 gives 1 s,
    /// and nivel 2 with bonustempo 4 gives 60/68, about 0.88 s.
    /// </summary>
    float tempodefault;
    /// <summary>
    /// Beats per second, the inverse of tempodefault, used to scale animator speeds to the beat.
    /// </summary>
    float veltempo;
    /// <summary>
    /// danoactual restarts from this value whenever an attack ends.
    /// </summary>
    public int danodefault=10;
    /// <summary>
    /// Largest bonus a single hit can add, reached only at zero timing error.
    /// </summary>
    public int bonusdano=3;
    /// <summary>
    /// bpm added per nivel.
    /// </summary>
    public int bonustempo=4;
    /// <summary>
    /// Damage accumulated over a combo; each accepted hit adds its timing bonus, and the result is
    /// pushed to both hand scripts.
    /// </summary>
    int danoactual;
    /// <summary>
    /// Beat count of the pattern, ritmoactual.Length - 1, since index 0 holds compas.
    /// </summary>
    int negras=0;
    /// <summary>
    /// Positions divisible by this get sonidobeep[0]; it is used with % in MaquinaDeSonido, so it
    /// must not be 0.
    /// </summary>
    int compas=0;
    /// <summary>
    /// posicionanterior is the beat just ticked and actualposicion the next one, both 1-based
    /// indexes into ritmoactual; generarNuevoRitmo resets them to 0 and 1.
    /// </summary>
    int posicionanterior=0;
    int actualposicion=1;
    /// <summary>
    /// Raised on each level change, it feeds tempo and pattern length and is reset to 0 when an
    /// attack ends.
    /// </summary>
    int nivel=0;
    /// <summary>
    /// Counted in numbaquetas; used with %, so it must be nonzero.
    /// </summary>
    public int cambiodenivel=12;//ANTES DE UN CAMBIO
    /// <summary>
    /// A new pattern length is drawn only when nivel is a multiple of this; otherwise only the beat
    /// codes are redrawn. Must be nonzero.
    /// </summary>
    public int cambiodeestruct=3;//antes de cambio de ritmo
    /// <summary>
    /// -1 outside a hit window, 0 inside one before a hit, 1 once that window's hit was accepted.
    /// </summary>
    int acertado=-1;
    /// <summary>
    /// Press counts within a code-3 window, [0] for Fire2 and [1] for Fire1; -1 while no such
    /// window is open.
    /// </summary>
    int[] dobleataque=new int[2];
    /// <summary>
    /// Half-width in seconds of the hit window around each beat, and also the divisor in the timing
    /// bonus.
    /// </summary>
    public float desviacionpermitida=0.1f;
    //Ritmos
    public int[]  ritmodefault;
    /// <summary>
    /// Index 0 holds compas and each later entry one beat's code as listed below; ritmodefault is
    /// used as-is only when it has at least 4 entries.
    /// </summary>
    public int[]  ritmoactual;
    /*
        0=desactivado
        1=deracha
        2=izquierda
        3=doble
    */
    readonly int layerritmo=3;
    /// <summary>
    /// Animator layer indexes: the rhythm body layer and one per arm, blended in and out together
    /// through SetLayerWeight.
    /// </summary>
    readonly int layerbrazoder=2;
    readonly int layerbrazoizq=1;
    /// <summary>
    /// Parameter and state names are hashed once, so per-frame Animator calls skip the string
    /// lookup.
    /// </summary>
    int attackid = Animator.StringToHash("attack");
    int rythmspeedid = Animator.StringToHash("rythmspeed");
    int brazosspeedid = Animator.StringToHash("brazosspeed");
    int brazoderspeedid = Animator.StringToHash("brazoderspeed");
    int brazoizqspeedid = Animator.StringToHash("brazoizqspeed");
    /// <summary>
    /// Arm states replayed on their layers at each beat, starting from tiempoataque.
    /// </summary>
    int animbrazoderid = Animator.StringToHash("Attacking Right");
    int animbrazoizqid = Animator.StringToHash("Attacking Left");
    /// <summary>
    /// Also drives level changes through cambiodenivel, and is reset to 0 when an attack ends.
    /// </summary>
    public int numbaquetas=0; //baquetas acertadas
    /// <summary>
    /// Signed timing error of the last accepted hit in seconds: negative when early, positive when
    /// late.
    /// </summary>
    public float desviaciones=0f;
    /// <summary>
    /// Value tiempoanim had at the last beat boundary in the input phase; hit windows are measured
    /// against it.
    /// </summary>
    float tiempoinicio;
    /// <summary>
    /// Volumes of origen and dialogo are lowered while an attack runs; baqueta plays metronome
    /// beeps and instrumento plays the pattern hits.
    /// </summary>
    AudioSource baqueta_AudioSource;
    AudioSource instrumento_AudioSource;
    AudioSource origen_AudioSource;
    AudioSource dialogo_AudioSource;
    /// <summary>
    /// Indexed by beat code 0 to 3, so it needs at least four clips.
    /// </summary>
    public AudioClip[] sonidogolpes;
    /// <summary>
    /// Index 0 for positions divisible by compas, 1 for other beats, 2 when an attack ends, 3 for a
    /// new pattern; needs at least four clips.
    /// </summary>
    public AudioClip[] sonidobeep;
    /// <summary>
    /// One clip is picked at random for each hit recibirDano accepts; must not be empty.
    /// </summary>
    public AudioClip[] sonidodolor;
    Rigidbody m_RigidBody;
    /// <summary>
    /// Remaining invincibility seconds; recibirDano ignores hits while this is above 0.
    /// </summary>
    float coliconta=0f;
    /// <summary>
    /// Divides the origen and dialogo volumes when an attack starts and multiplies them back on the
    /// -1 reset, so it must be nonzero.
    /// </summary>
    public float reduccionvolumen=4;
    public float segundosInvencible;
    public ParticleSystem particledolor;

    Animator anim;
    /// <summary>
    /// Multipliers on veltempo for animator speeds: ajusteanimritmo during fade-in and count-in,
    /// ajusteanimtorso for the demonstration bar and the arm layers.
    /// </summary>
    public float ajusteanimritmo=0.7f;
    public float ajusteanimtorso=0.9f;
    /// <summary>
    /// Shared timer: fade progress in states 1 and -2, time within the current beat from state 2
    /// on, and zoom progress for javalinaestatus 1.
    /// </summary>
    float tiempoanim;
    /// <summary>
    /// Fractional normalized time of the right-arm layer, taken when input starts; arm animations
    /// replay from it on each beat.
    /// </summary>
    float tiempoataque;
    /// <summary>
    /// 0 idle, 1 fade-in, 2 count-in, 3 demonstration bar, 4 waiting, 5 rest accepted, 6 double
    /// pending, 7 and 8 single press, -1 reset, -2 fade-out, -3 waiting for Fire2 release.
    /// </summary>
    int attack=0;

    //dano
    public string tipobaquetas="Baqueta_default";
    /// <summary>
    /// Maps a hitbox name to its index in baquetasdispo; Init adds its one entry with Add, so a
    /// second Init call throws on the duplicate key.
    /// </summary>
    Dictionary <string,int> baquetasnombre=new Dictionary <string,int> ();
    public GameObject[] baquetasdispo;
    /// <summary>
    /// Per-hand instance with its baquetaColision script and collider; colliders stay off except on
    /// beats whose code uses that hand.
    /// </summary>
    GameObject manoder;
    baquetaColision manoderscr;
    CapsuleCollider manodercol;
    GameObject manoizq;
    baquetaColision manoizqscr;
    CapsuleCollider manoizqcol;
    public UIPersona uiperso;

    /// <summary>
    /// Must run before the first Update, because Update and ataqueBasico use anim, the audio
    /// sources and both hand objects without checks. Speeds set to float.Epsilon leave those
    /// animations practically frozen until an attack starts.
    /// </summary>
    public void Init(Animator animator,AudioSource[] sources){ 
        //0 or, 1 bq, 2 inst, 3 dial
        uiperso.Init(vida,vida);
        origen_AudioSource=sources[0];
        baqueta_AudioSource=sources[1];
        instrumento_AudioSource=sources[2];
        dialogo_AudioSource=sources[3];

        anim=animator;
        anim.SetFloat(brazosspeedid,float.Epsilon);
        anim.SetFloat(brazoderspeedid,float.Epsilon);
        anim.SetFloat(brazoizqspeedid,float.Epsilon);
        anim.SetFloat(rythmspeedid,float.Epsilon);
        m_RigidBody=GetComponent<Rigidbody>();
        coliconta=0f;
        danoactual=danodefault;
        dobleataque[0]=-1;
        dobleataque[1]=-1;
        baquetasnombre.Add("Baqueta_default",0);
        // A known tipobaquetas picks its prefab; any other name falls back to baquetasdispo[0].
        if(baquetasnombre.ContainsKey(tipobaquetas)){
            manoder=Instantiate(baquetasdispo[baquetasnombre[tipobaquetas]]);
            manoderscr=manoder.GetComponent<baquetaColision>();
            manodercol=manoder.GetComponent<CapsuleCollider>();
            // Starts disabled; ataqueBasico enables it only on beats that strike with this hand.
            manodercol.enabled=false;

            manoizq=Instantiate(baquetasdispo[baquetasnombre[tipobaquetas]]);
            manoizqscr=manoizq.GetComponent<baquetaColision>();
            manoizqcol=manoizq.GetComponent<CapsuleCollider>();
            manoizqcol.enabled=false;

            // Scripts get the current facing and starting damage; ataqueBasico refreshes both on
            // every accepted hit.
            manoderscr.direcion=anim.transform.forward;
            manoizqscr.direcion=anim.transform.forward;
            manoderscr.danoahacer=danoactual;
            manoizqscr.danoahacer=danoactual;

            // Parenting to the hand bones makes the objects follow the animated arms; the offsets
            // below apply only to the index 0 prefab.
            manoder.transform.SetParent(anim.GetBoneTransform(HumanBodyBones.RightHand));
            manoizq.transform.SetParent(anim.GetBoneTransform(HumanBodyBones.LeftHand));
            if(baquetasnombre[tipobaquetas]==0){
                manoder.transform.localScale=new Vector3(1.3f,1.3f,1.3f);
                manoder.transform.localPosition=new Vector3(-0.094f,0.097f,-0.082f);
                manoder.transform.localRotation=Quaternion.Euler(51.4f,0,0);

                manoizq.transform.localScale=new Vector3(1.3f,1.3f,1.3f);
                manoizq.transform.localPosition=new Vector3(-0.087f,0.094f,0.078f);
                manoizq.transform.localRotation=Quaternion.Euler(51.4f,180,180);
            }

        }else{
            // Fallback path: always the first prefab, with the same hand offsets as index 0.
            manoder=Instantiate(baquetasdispo[0]);
            manoderscr=manoder.GetComponent<baquetaColision>();
            manodercol=manoder.GetComponent<CapsuleCollider>();
            manodercol.enabled=false;
            manoder.transform.SetParent(anim.GetBoneTransform(HumanBodyBones.RightHand));
            manoder.transform.localScale=new Vector3(1.3f,1.3f,1.3f);
            manoder.transform.localPosition=new Vector3(-0.094f,0.097f,-0.082f);
            manoder.transform.localRotation=Quaternion.Euler(51.4f,0,0);

            manoizq=Instantiate(baquetasdispo[0]);
            manoizqscr=manoizq.GetComponent<baquetaColision>();
            manoizqcol=manoizq.GetComponent<CapsuleCollider>();
            manoizqcol.enabled=false;
            manoizq.transform.SetParent(anim.GetBoneTransform(HumanBodyBones.LeftHand));
            manoizq.transform.localScale=new Vector3(1.3f,1.3f,1.3f);
            manoizq.transform.localPosition=new Vector3(-0.087f,0.094f,0.078f);
            manoizq.transform.localRotation=Quaternion.Euler(51.4f,180,180);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counts the invincibility window down and clamps it at 0.
        if(coliconta>0){
            coliconta-=Time.deltaTime;
        }else{
            coliconta=0;
        }
        // Habilidad 1 cancels a running rhythm attack through the -1 reset; the javalinaestatus
        // steps below wait until attack returns to 0 after the -2 fade.
        if (Input.GetButtonDown("Habilidad 1")){
            if (attack>0){
                attack=-1;
            }
            javalinaestatus=1;
        }
        if(attack==0){
            if (javalinaestatus==1){
                anim.SetInteger(attackid,3);
                rigidfirst.mouseLook.desactivarZoom=true;
                // Each frame adds deltaTime/velocidadanimjava of proporcionzoom to both zoom
                // values until z reaches 0; then both are clamped to 0, the arm weight is set to
                // full, and the sequence moves to 2.
                if(rigidfirst.mouseLook.cantidadzoom.z<0){
                    tiempoanim+=Time.deltaTime;
                    rigidfirst.mouseLook.cantidadzoom.y+=(Time.deltaTime/velocidadanimjava)*rigidfirst.mouseLook.proporcionzoom.y;
                    rigidfirst.mouseLook.cantidadzoom.z+=(Time.deltaTime/velocidadanimjava)*rigidfirst.mouseLook.proporcionzoom.z;
                    anim.SetLayerWeight(layerbrazoizq,Mathf.Lerp(0f,1f,tiempoanim/velocidadanimjava));
                }else{
                    rigidfirst.mouseLook.cantidadzoom.y=0;
                    rigidfirst.mouseLook.cantidadzoom.z=0;
                    anim.SetLayerWeight(layerbrazoizq,Mathf.Lerp(0f,1f,1));
                    javalinaestatus=2;
                }
            }else if(javalinaestatus==2){
                uiperso.potencia.SetActive(true);
                // Pressing Fire1 sets potenapagar to -1; releasing it in state 3 sets potenapagar
                // and potenapagarini to 2 on uiperso.
                if (Input.GetButtonDown("Fire1")){
                    javalinaestatus=3;
                    uiperso.potenapagar=-1f;
                }
            }else if (javalinaestatus==3){
                if (Input.GetButtonUp("Fire1")){
                    uiperso.potenapagar=2f;
                    uiperso.potenapagarini=uiperso.potenapagar;
                }
            }
        }
        // Runs after the javalinaestatus block in the same frame, so the -1 reset from a Habilidad
        // 1 press is processed in that same Update.
        ataqueBasico();
    }

    /// <summary>
    /// Steps the attack state machine once per frame. From state 2 on, time is kept in tiempoanim,
    /// and tempodefault is subtracted at each boundary, so leftover time carries into the next beat
    /// instead of drifting. Input is graded only from state 4 on, and a failure goes to -1, then
    /// -2, then back to 0.
    /// </summary>
    void ataqueBasico(){
        if (attack==0 && javalinaestatus==0){
            // Starting needs javalinaestatus 0 and a Fire1 release.
            if(Input.GetButtonUp("Fire1")){//ataque basico
                anim.SetInteger(attackid,attack);
                origen_AudioSource.volume=origen_AudioSource.volume/reduccionvolumen;
                dialogo_AudioSource.volume=dialogo_AudioSource.volume/reduccionvolumen;
                // A ritmodefault shorter than 4 entries (compas plus three beats) is replaced by a
                // generated pattern.
                if(ritmodefault.Length<4){
                    generarNuevoRitmo();
                }else{
                    // nivel is 0 here both at first and after any reset, so the tempo is the base
                    // bpm.
                    ritmoactual=ritmodefault;
                    compas=ritmoactual[0];
                    negras=ritmoactual.Length-1;
                    tempodefault=60f/(tempoinicio+nivel*bonustempo);
                }
                veltempo=1/tempodefault;
                tiempoanim=0f;//Tiempo dentro de la corcheta
                anim.SetLayerWeight(layerritmo,Mathf.Lerp(0f,1f,tiempoanim));
                attack=1;
            }
        }
        else if (attack==1){
            // Fades the rhythm and arm layers in over one second.
            if(tiempoanim<1){
                tiempoanim+=Time.deltaTime;
                anim.SetLayerWeight(layerritmo,Mathf.Lerp(0f,1f,tiempoanim));
                anim.SetLayerWeight(layerbrazoizq,Mathf.Lerp(0f,1f,tiempoanim));
                anim.SetLayerWeight(layerbrazoder,Mathf.Lerp(0f,1f,tiempoanim));
            }else{
                anim.SetFloat(brazosspeedid,veltempo*ajusteanimritmo);
                anim.SetFloat(rythmspeedid,veltempo*ajusteanimritmo);
                anim.SetLayerWeight(layerritmo,Mathf.Lerp(0f,1f,1));
                anim.SetLayerWeight(layerbrazoizq,Mathf.Lerp(0f,1f,1));
                anim.SetLayerWeight(layerbrazoder,Mathf.Lerp(0f,1f,1));
                // A full beat in tiempoanim makes state 2 tick its first beat on the next frame.
                tiempoanim=tempodefault;//Tiempo dentro de la corcheta
                attack=2;
                anim.SetInteger(attackid,attack);
                
            }
        }
        else if (attack==2){
            // Count-in: MaquinaDeSonido(0) beeps each beat and returns true when it wraps past the
            // last beat, so one full bar plays before state 3.
            tiempoanim+=Time.deltaTime;
            if (tiempoanim>=tempodefault){
                tiempoanim=tiempoanim-tempodefault;
                if(MaquinaDeSonido(0)){
                    attack=3; 
                    anim.SetInteger(attackid,attack);
                    anim.SetFloat(rythmspeedid,veltempo*ajusteanimtorso);
                }
            }
        }
        else if (attack==3){
            // Demonstration bar: MaquinaDeSonido(1) also plays each beat's code sound. On the
            // wrap, the right-arm phase is saved and the rhythm layer restarts before input
            // begins.
            tiempoanim+=Time.deltaTime;
            if (tiempoanim>=tempodefault){
                tiempoanim=tiempoanim-tempodefault;
                if(MaquinaDeSonido(1)){
                    tiempoataque=anim.GetCurrentAnimatorStateInfo(layerbrazoder).normalizedTime%1;
                    anim.Play(anim.GetCurrentAnimatorStateInfo(layerritmo).shortNameHash, layerritmo, 0f);
                    attack=4;
                }
                // Arm speeds follow the code of the beat just played: 1 moves the right arm, 2 the
                // left, 3 both, 0 neither; Epsilon holds an arm still.
                if(ritmoactual[posicionanterior]==1){
                    anim.SetFloat(brazoderspeedid,veltempo*ajusteanimtorso);
                    anim.SetFloat(brazoizqspeedid,float.Epsilon);
                }else if(ritmoactual[posicionanterior]==2){
                    anim.SetFloat(brazoderspeedid,float.Epsilon);
                    anim.SetFloat(brazoizqspeedid,veltempo*ajusteanimtorso);
                }else if(ritmoactual[posicionanterior]==0){
                    anim.SetFloat(brazoderspeedid,float.Epsilon);
                    anim.SetFloat(brazoizqspeedid,float.Epsilon);
                }else if(ritmoactual[posicionanterior]==3){
                    anim.SetFloat(brazoderspeedid,veltempo*ajusteanimtorso);
                    anim.SetFloat(brazoizqspeedid,veltempo*ajusteanimtorso);
                }
            }
        }
        else if (attack>=4){
            tiempoanim+=Time.deltaTime;
            
            // After a boundary, tiempoinicio is a little over tempodefault. With tempodefault 1,
            // tiempoinicio 1 and desviacionpermitida 0.1, the window is open for tiempoanim of 0.9
            // or more (the upcoming beat, actualposicion) or 0.1 or less (the beat just passed,
            // posicionanterior, with desfase adding one beat).
            if(tiempoanim>=(tiempoinicio-desviacionpermitida) || tiempoanim<=(tiempoinicio - tempodefault+desviacionpermitida)){
                int posicionvalida=0;
                float desfase=0;
                if(tiempoanim>=(tiempoinicio-desviacionpermitida)){
                    posicionvalida=actualposicion;
                    
                }else if(tiempoanim<=(tiempoinicio - tempodefault+desviacionpermitida)){
                    posicionvalida=posicionanterior;
                    desfase=tempodefault;
                }
                //dentro de la desviación positiva
                if (acertado==-1){
                    acertado=0;
                }
                // Code 1 needs Fire2 and code 2 needs Fire1; the other button fails at once.
                if(ritmoactual[posicionvalida]==1){
                    if(Input.GetButtonDown("Fire2")){
                        attack=7;
                    }
                    if(Input.GetButtonDown("Fire1")){//fallo
                        attack=-1;
                    }
                }
                else if(ritmoactual[posicionvalida]==2){
                    if(Input.GetButtonDown("Fire1")){
                        attack=8;
                    }
                    if(Input.GetButtonDown("Fire2")){
                        attack=-1;
                    }
                }
                else if(ritmoactual[posicionvalida]==0){
                    if(Input.GetButtonDown("Fire2") || Input.GetButtonDown("Fire1")){
                        attack=-1;
                    }else{
                        attack=5;
                    }
                }
                else if(ritmoactual[posicionvalida]==3){
                    // Code 3 starts counting on the first frame of the window, then counts each
                    // button's presses.
                    if(attack==4){
                        dobleataque[0]=0;
                        dobleataque[1]=0;
                        attack=6;
                    }
                    if(Input.GetButtonDown("Fire2")){
                        dobleataque[0]+=1;
                    }
                    if(Input.GetButtonDown("Fire1")){
                        dobleataque[1]+=1;
                    }
                }
                // A single press is accepted only once per window; with acertado already 1, it
                // fails. Late example: tiempoanim 0.03, desfase 1, tiempoinicio 1 give
                // desviaciones 0.03, and with bonusdano 3, bonusvar = round(3*0.07/0.1) = 2 is
                // added to danoactual.
                if(attack>6){
                    if(acertado==0){
                        //desviacon positiva
                        instrumento_AudioSource.clip=sonidogolpes[ritmoactual[posicionvalida]];
                        instrumento_AudioSource.Play();
                        desviaciones=desfase+tiempoanim-tiempoinicio;
                        int bonusvar=Mathf.RoundToInt(bonusdano*(desviacionpermitida-Mathf.Abs(desviaciones))/desviacionpermitida);
                        if(bonusvar>0){
                            danoactual+=bonusvar;
                        }
                        manoderscr.danoahacer=danoactual;
                        manoizqscr.danoahacer=danoactual;
                        manoderscr.doble=0;
                        manoizqscr.doble=0;
                        manoderscr.direcion=anim.transform.forward;
                        manoizqscr.direcion=anim.transform.forward;
                        attack=4;
                        acertado=1;
                    }else{//fallo por extemporaneo
                        attack=-1;
                    }
                }else if(attack==6){
                    if(dobleataque[0]==1 && dobleataque[1]==1){
                        instrumento_AudioSource.clip=sonidogolpes[ritmoactual[posicionvalida]];
                        instrumento_AudioSource.Play();
                        desviaciones=desfase+tiempoanim-tiempoinicio;
                         int bonusvar=Mathf.RoundToInt(bonusdano*(desviacionpermitida-Mathf.Abs(desviaciones))/desviacionpermitida);
                        if(bonusvar>0){
                            danoactual+=bonusvar;
                        }
                        manoderscr.danoahacer=Mathf.RoundToInt(danoactual/1.5f);
                        manoizqscr.danoahacer=Mathf.RoundToInt(danoactual/1.5f);
                        manoderscr.doble=1;
                        manoizqscr.doble=-1;
                        manoderscr.direcion=anim.transform.forward;
                        manoizqscr.direcion=anim.transform.forward;
                        attack=4;
                        acertado=1;
                    }else if (dobleataque[0]>1 || dobleataque[1]>1){//fallo por más de 1
                        attack=-1;
                    }
                }    

            }
            else{ //no se detecto el valor cerca del sonido
                if(Input.GetButtonDown("Fire2") || Input.GetButtonDown("Fire1")){
                    attack=-1;
                }
                if(attack==5 || acertado==1){
                    numbaquetas++;
                    attack=4;
                    acertado=-1;
                    dobleataque[0]=-1;
                    dobleataque[1]=-1;
                }else if(acertado==0){
                    attack=-1;
                }
            }

            // Beat boundary: tiempoinicio keeps the time before subtraction for the next window
            // test, the metronome ticks, and the rhythm layer restarts on each bar wrap.
            if (tiempoanim>=tempodefault){
                tiempoinicio=tiempoanim;
                tiempoanim=tiempoanim-tempodefault;
                if(MaquinaDeSonido(0)){
                    anim.Play(anim.GetCurrentAnimatorStateInfo(layerritmo).shortNameHash, layerritmo, 0f);
                    
                }
                // The code of the beat just ticked replays the arm animation from tiempoataque and
                // enables only the collider of the striking hand, so damage lands only on those
                // beats.
                if(ritmoactual[posicionanterior]==1){
                    anim.Play(animbrazoderid,layerbrazoder,tiempoataque);
                    anim.SetFloat(brazoderspeedid,veltempo*ajusteanimtorso);
                    anim.SetFloat(brazoizqspeedid,float.Epsilon);
                    manodercol.enabled=true;
                    manoizqcol.enabled=false;
                }else if(ritmoactual[posicionanterior]==2){
                    anim.Play(animbrazoizqid,layerbrazoizq,tiempoataque);
                    anim.SetFloat(brazoderspeedid,float.Epsilon);
                    anim.SetFloat(brazoizqspeedid,veltempo*ajusteanimtorso);
                    manodercol.enabled=false;
                    manoizqcol.enabled=true;
                }else if(ritmoactual[posicionanterior]==0){
                    anim.SetFloat(brazoderspeedid,float.Epsilon);
                    anim.SetFloat(brazoizqspeedid,float.Epsilon);
                    manodercol.enabled=false;
                    manoizqcol.enabled=false;
                }else if(ritmoactual[posicionanterior]==3){
                    anim.Play(animbrazoderid,layerbrazoder,tiempoataque);
                    anim.Play(animbrazoizqid,layerbrazoizq,tiempoataque);
                    anim.SetFloat(brazoderspeedid,veltempo*ajusteanimtorso);
                    anim.SetFloat(brazoizqspeedid,veltempo*ajusteanimtorso);
                    manodercol.enabled=true;
                    manoizqcol.enabled=true;
                }
                
            }

            // With cambiodenivel 12, the 12th counted beat raises nivel, and numbaquetas becomes
            // 13 so the test fails on later frames; the new pattern then replays from the count-in
            // in state 2.
            if (attack!=-1){
                if(numbaquetas!=0 && numbaquetas%cambiodenivel==0){
                    nivel++;
                    numbaquetas++;
                    generarNuevoRitmo();
                    manodercol.enabled=false;
                    manoizqcol.enabled=false;

                    tiempoinicio=0f;
                    tiempoanim=0f;//Tiempo dentro de la corcheta
                    anim.SetFloat(brazosspeedid,veltempo*ajusteanimritmo);
                    anim.SetFloat(rythmspeedid,veltempo*ajusteanimritmo);
                    attack=2;
                    anim.SetInteger(attackid,attack);
                }
                
                

            }

        }
        else if (attack!=0){
            //finalizar
            if (attack==-1){
                anim.SetFloat(brazosspeedid,float.Epsilon);
                anim.SetFloat(brazoderspeedid,float.Epsilon);
                anim.SetFloat(brazoizqspeedid,float.Epsilon);
                anim.SetFloat(rythmspeedid,float.Epsilon);

                // The default branch of MaquinaDeSonido plays the end beep and resets the beat
                // positions.
                MaquinaDeSonido(attack);

                // A tiempoanim of 1 starts the one-second fade-out in state -2.
                tiempoanim=1f;
                tiempoinicio=0f;
                tiempoataque=0f;
                numbaquetas=0;
                nivel=0;
                desviaciones=0;
                acertado=-1;
                dobleataque[0]=-1;
                dobleataque[1]=-1;
                danoactual=danodefault;
                manoderscr.direcion=anim.transform.forward;
                manoizqscr.direcion=anim.transform.forward;
                manoderscr.danoahacer=danoactual;
                manoizqscr.danoahacer=danoactual;
                manoderscr.doble=0;
                manoizqscr.doble=0;

                manodercol.enabled=false;
                manoizqcol.enabled=false;
                // Multiplying restores the volumes divided when the attack started.
                origen_AudioSource.volume=origen_AudioSource.volume*reduccionvolumen;
                dialogo_AudioSource.volume=dialogo_AudioSource.volume*reduccionvolumen;
                attack=-2;

            }else if(attack==-2){
                if(tiempoanim>0){
                    tiempoanim-=Time.deltaTime;
                    anim.SetLayerWeight(layerritmo,Mathf.Lerp(0f,1f,tiempoanim));
                    anim.SetLayerWeight(layerbrazoizq,Mathf.Lerp(0f,1f,tiempoanim));
                    anim.SetLayerWeight(layerbrazoder,Mathf.Lerp(0f,1f,tiempoanim));
                }else{
                    tiempoanim=0f;
                    anim.SetLayerWeight(layerritmo,Mathf.Lerp(0f,1f,tiempoanim));
                    anim.SetLayerWeight(layerbrazoizq,Mathf.Lerp(0f,1f,tiempoanim));
                    anim.SetLayerWeight(layerbrazoder,Mathf.Lerp(0f,1f,tiempoanim));
                    attack=0;
                }


            }else if(attack==-3){
                // Nothing in this class sets -3; it only waits for a Fire2 release and moves on.
                if(Input.GetButtonUp("Fire2")){
                    attack=-4;   
                }
            }
        }
    }

    /// <summary>
    /// Builds ritmoactual, derives compas, negras and tempo from it, and resets the beat positions;
    /// called when an attack starts from a short ritmodefault and on each level change.
    /// </summary>
    public void generarNuevoRitmo(){
        if(nivel%cambiodeestruct==0){
            if(nivel>0){
                baqueta_AudioSource.clip=sonidobeep[3];
                baqueta_AudioSource.Play();
            }
            // aux equals nivel, except 12 once nivel exceeds 16; it widens the range of pattern
            // lengths.
            int aux=nivel;
            if(nivel>16){
                aux=12;
            }
            // Rounding Random.Range(3, 4+aux) gives at least 3 beats; at nivel 0 that is 3 or 4
            // beats, so totales is 4 or 5.
            int totales=1+Mathf.RoundToInt(Random.Range(3f,4f+aux));
            int[] ritmonuevo =new int[totales];
            int loop=0;
            // compas becomes the smallest divisor of the beat count that is at least 3, and the
            // loop ends because the count itself qualifies: 4 beats gives 4, 6 gives 3, 5 gives 5.
            int tiempos=3;
            while(loop==0){
                if((ritmonuevo.Length-1)%tiempos==0){loop=tiempos;}
                else{tiempos++;}
            }
            ritmonuevo[0]=loop;
            for (int i=1;i<ritmonuevo.Length;i++){
                // Rounding a float in 0 to 3 makes codes 1 and 2 about twice as likely as 0 and 3.
                int puntos=Mathf.RoundToInt(Random.Range(0f,3f));
                ritmonuevo[i]=puntos;
            }
            ritmoactual=ritmonuevo;
        }
        else{
            // Keeps length and compas and redraws only the codes.
            baqueta_AudioSource.clip=sonidobeep[3];
            baqueta_AudioSource.Play();
            int[] ritmonuevo=new int[ritmoactual.Length];
            ritmonuevo[0]=compas;
            for (int i=1;i<ritmoactual.Length;i++){
                int puntos=Mathf.RoundToInt(Random.Range(0f,3f));
                ritmonuevo[i]=puntos;
            }
            ritmoactual=ritmonuevo;
        }
        compas=ritmoactual[0];
        negras=ritmoactual.Length-1;
        tempodefault=60f/(tempoinicio+nivel*bonustempo);
        veltempo=1/tempodefault;
        posicionanterior=0;
        actualposicion=1;
    }

    /// <summary>
    /// Advances the beat position and returns true when it wraps from negras back to 1. Mode 0
    /// beeps, mode 1 also plays the current beat's code sound, mode 2 is silent, and any other
    /// value plays the end beep, resets positions and returns false. With negras 4 and compas 4,
    /// positions 1 to 3 use sonidobeep[1], and position 4 uses sonidobeep[0] and returns true.
    /// </summary>
    public bool MaquinaDeSonido(int tipomodo){
        if(tipomodo==0){
            if(actualposicion%compas==0){
                baqueta_AudioSource.clip=sonidobeep[0];
                baqueta_AudioSource.Play();
            }
            else{
                baqueta_AudioSource.clip=sonidobeep[1];
                baqueta_AudioSource.Play();
            }
            if(actualposicion<negras){
                posicionanterior=actualposicion;
                actualposicion++;
                return false;
            }
            else{
                posicionanterior=actualposicion;
                actualposicion=1;
                return true;
            }
        }
        else if (tipomodo==1){
            // Plays the code at actualposicion before it advances.
            instrumento_AudioSource.clip=sonidogolpes[ritmoactual[actualposicion]];
            instrumento_AudioSource.Play();
            if(actualposicion%compas==0){
                baqueta_AudioSource.clip=sonidobeep[0];
                baqueta_AudioSource.Play();
            }
            else{
                baqueta_AudioSource.clip=sonidobeep[1];
                baqueta_AudioSource.Play();
            }
            if(actualposicion<negras){
                posicionanterior=actualposicion;
                actualposicion++;
                return false;
            }
            else{
                posicionanterior=actualposicion;
                actualposicion=1;
                
                return true;
            }
        }
        else if (tipomodo==2){
            if(actualposicion<negras){
                posicionanterior=actualposicion;
                actualposicion++;
                return false;
            }
            else{
                posicionanterior=actualposicion;
                actualposicion=1;
                return true;
            }
        }
        else{
            baqueta_AudioSource.clip=sonidobeep[2];
            baqueta_AudioSource.Play();
            posicionanterior=0;
            actualposicion=1;
            return false;
            
        }
    }

    /// <summary>
    /// Ignored while coliconta is above 0. Knockback points from the first contact toward this
    /// object, with y forced to 1, and is scaled per axis by fuerza, so contacts must hold at least
    /// one point.
    /// </summary>
    public void recibirDano(int dano,int doble,Vector3 fuerza, ContactPoint[] contacts){
        if (coliconta<=0){
            vida-=dano;
            var direccion = anim.transform.position -contacts[0].point;
            direccion=Vector3.Normalize(direccion);
            direccion.y=1;
            m_RigidBody.AddForce(Vector3.Scale(fuerza,direccion) ,ForceMode.Impulse);
            uiperso.modificarvida(-dano);

            //ablar
            int audioini=Random.Range(0, sonidodolor.Length);
            dialogo_AudioSource.clip=sonidodolor[audioini];
            dialogo_AudioSource.Play();

            // Only doble of 0 or more shows particles and starts the segundosInvencible window; a
            // negative doble still costs vida but leaves coliconta unchanged.
            if(doble>=0){
                // Places the particles halfway between this object and the contact point.
                particledolor.transform.localPosition=(contacts[0].point-anim.transform.position )/2;
                particledolor.Play();
                particledolor.startLifetime=particledolor.startLifetime;
                
                coliconta=segundosInvencible;
            }
        }
    }

    /// <summary>
    /// Adds to vida with no upper bound.
    /// </summary>
    public void ganarVida(int ganavida){
        vida+=ganavida;
    }
}
